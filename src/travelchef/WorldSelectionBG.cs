/*
 * Colors the two background gradients of world selection from a world asset, either instantly or
 * with a transition. It also fades and slides the plane image and the back button. The component
 * runs in edit mode. In play mode and builds, Start applies the default world. In the editor
 * outside play mode, assigning editorSetWorldScriptableObject makes the next Update apply that
 * world, store it as the default and clear the field. DemoTransition alternates between two preset
 * worlds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.lantavik.ui;

namespace com.lantavik.travelchef
{
    [ExecuteInEditMode]
    public class WorldSelectionBG : MonoBehaviour
    {
        [Header("References ----------------------")]
        public WorldScriptableObject defaultWorldScriptableObject;
        public WorldScriptableObject default2WorldScriptableObject;
        public GradientLerp gradient1Lerp;
        public GradientLerp gradient2Lerp;
        public Image plane;
        public GameObject buttonBack;

        [Header("Do not set ----------------------")]
        public WorldScriptableObject currentWorldScriptableObject;

        [Header("Editor ----------------------")]
        public WorldScriptableObject editorSetWorldScriptableObject;

        private void Start()
        {
            // The condition is false only in the editor outside play mode, where Update handles
            // the preview instead.
            if (!UnityEngine.Application.isEditor || UnityEngine.Application.isPlaying)
            {
                SetWorldInstant(defaultWorldScriptableObject);
            }
        }

        private void Update()
        {
            if (UnityEngine.Application.isEditor && !UnityEngine.Application.isPlaying && editorSetWorldScriptableObject != null)
            {
                defaultWorldScriptableObject = editorSetWorldScriptableObject;
                SetWorldInstant(editorSetWorldScriptableObject);
                // Clearing the field applies the preview once instead of on every editor update.
                editorSetWorldScriptableObject = null;
            }    
        }

        public void SetWorldInstant(WorldScriptableObject worldScriptableObject)
        {
            currentWorldScriptableObject = worldScriptableObject;
            gradient1Lerp.SetGradientColors(currentWorldScriptableObject.selectionGradient1ColorA, currentWorldScriptableObject.selectionGradient1ColorB);
            gradient2Lerp.SetGradientColors(currentWorldScriptableObject.selectionGradient2ColorA, currentWorldScriptableObject.selectionGradient2ColorB);
        }

        public void SetWorldTransition(WorldScriptableObject worldScriptableObject)
        {
            currentWorldScriptableObject = worldScriptableObject;
            gradient1Lerp.DoGradientTransition(currentWorldScriptableObject.selectionGradient1ColorA, currentWorldScriptableObject.selectionGradient1ColorB);
            gradient2Lerp.DoGradientTransition(currentWorldScriptableObject.selectionGradient2ColorA, currentWorldScriptableObject.selectionGradient2ColorB);
        }

        public void DemoTransition()
        {
            // Any world other than the default, not just the second preset, switches back to the
            // default.
            if (currentWorldScriptableObject == defaultWorldScriptableObject)
            {
                SetWorldTransition(default2WorldScriptableObject);
            }
            else
            {
                SetWorldTransition(defaultWorldScriptableObject);
            }
        }

        public void ShowPlane()
        {
            // Each call fades the plane in over half a second and moves it 30 units up relative to
            // where it is. HidePlane reverses both, so only alternating calls return it to its
            // start; two Show calls in a row raise it 60 units.
            plane.DOFade(1, 0.5f);
            plane.gameObject.GetComponent<RectTransform>().DOLocalMoveY(30, 0.5f).SetRelative(true);
        }

        public void HidePlane()
        {
            plane.DOFade(0, 0.5f);
            plane.gameObject.GetComponent<RectTransform>().DOLocalMoveY(-30, 0.5f).SetRelative(true);
        }

        public void HideBackButton()
        {
            buttonBack.GetComponentInChildren<Image>().DOFade(0, 0.5f);
            // The slide is relative, like the plane's, so ShowBackButton's +30 cancels this -30
            // only when the calls alternate.
            buttonBack.GetComponent<RectTransform>().DOLocalMoveY(-30, 0.5f).SetRelative(true);
            buttonBack.SetActive(false);
        }

        public void ShowBackButton()
        {
            buttonBack.GetComponentInChildren<Image>().DOFade(1, 0.5f);
            buttonBack.GetComponent<RectTransform>().DOLocalMoveY(30, 0.5f).SetRelative(true);
            buttonBack.SetActive(true);
        }
    }
}
