using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Level bottom bar: tinted with the world color, holds the supply box (clue) button, which is
    /// highlighted after several lost games in a row.
    /// </summary>
    public class BottomBar : MonoBehaviour
    {
        [Header("REFERENCES ----------------------")]
        public Image[] worldColorImages;
        public Button supplyBoxButton;
        // Shown on the supply box button while it is enabled and the player keeps losing the level.
        public GameObject supplyBoxHighlight;

        [Header("SETTINGS ----------------------")]
        public int lostGamesToHighlight = 2;

        public void SetWorldColor(Color color)
        {
            foreach (Image image in worldColorImages)
            {
                image.color = color;
            }
        }

        public void EnableSupplyBox(bool enabled, int consecutiveLostGames)
        {
            supplyBoxButton.interactable = enabled;
            if (supplyBoxHighlight != null)
            {
                supplyBoxHighlight.SetActive(enabled && consecutiveLostGames >= lostGamesToHighlight);
            }
        }
    }
}
