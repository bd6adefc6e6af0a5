/*
 * On Awake, hides this object's SpriteRenderer, except in the editor when ignoreOnEditorMode is
 * set. With useAlpha it only turns the colour clear; otherwise it disables and destroys the
 * renderer.
 */
using UnityEngine;

namespace com.lantavik.tools{
    public class AutoHideSprite : MonoBehaviour
    {
		public bool ignoreOnEditorMode = false;
		public bool useAlpha = true;

		void Awake()
        {
			if (!ignoreOnEditorMode || !Application.isEditor){
				if (useAlpha)
				{
					gameObject.GetComponent<SpriteRenderer>().color = Color.clear;
				}
				else
				{
					gameObject.GetComponent<SpriteRenderer>().enabled = false;
					Destroy(gameObject.GetComponent<SpriteRenderer>());
				}
			}
        }
    }
}
