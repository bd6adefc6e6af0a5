/*
 * Holds one game's logo, icon and URL as an asset that can be created from the asset menu.
 */
using UnityEngine;

namespace com.lantavik.gamemgmt {
    [System.Serializable]
    [CreateAssetMenu(fileName = "StaticAdGame", menuName = "ScriptableObject/NewStaticAdGame", order = 1)]
    public class StaticAdGame : ScriptableObject
    {
        public Sprite gameLogo;
        public Sprite gameIcon;
        public string gameUrl;
    }
}
