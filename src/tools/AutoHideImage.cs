/*
 * On Awake, disables and destroys this object's Image, except in the editor when
 * ignoreOnEditorMode is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.tools{
    public class AutoHideImage : MonoBehaviour
    {
		public bool ignoreOnEditorMode = false;
		void Awake()
        {
			if (!ignoreOnEditorMode || !Application.isEditor){
				gameObject.GetComponent<Image>().enabled = false;
				Destroy(gameObject.GetComponent<Image>());
			}
        }
    }
}
