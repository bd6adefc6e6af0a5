/*
 * Forwards scene-opening and overlay calls to the LoaderManager recorded in
 * LoaderManager.lastInstance, so they can be made from a component that holds no manager
 * reference. Each method calls the matching manager method, or logs a warning, naming the scene
 * where there is one, when no manager is available.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.lantavik.gamemgmt;

namespace com.lantavik.tools
{
    public class LoaderTools : MonoBehaviour
    {
        LoaderManager _loaderManager = null;
        /// <summary>
        /// Resolved lazily and cached. Unity's null check treats a destroyed manager as null, so
        /// the next access replaces it with the current lastInstance.
        /// </summary>
        public LoaderManager loaderManager
        {
            get
            {
                if (_loaderManager == null)
                {
                    _loaderManager = LoaderManager.lastInstance;
                }
                return _loaderManager;
            }
        }

        public void OpenScene(string nextSceneName)
        {
            if (loaderManager != null)
            {
                loaderManager.OpenScene(nextSceneName);
            }
            else
            {
                Debug.LogWarning("LoaderManager not available. Cannot open scene '" + nextSceneName + "'");
            }
        }

        public void OpenSceneNoPercent(string nextSceneName)
        {
            if (loaderManager != null)
            {
                loaderManager.OpenSceneNoPercent(nextSceneName);
            }
            else
            {
                Debug.LogWarning("LoaderManager not available. Cannot open scene '" + nextSceneName + "'");
            }
        }

        public void OpenSceneNoAnimation(string nextSceneName)
        {
            if (loaderManager != null)
            {
                loaderManager.OpenSceneNoAnimation(nextSceneName);
            }
            else
            {
                Debug.LogWarning("LoaderManager not available. Cannot open scene '" + nextSceneName + "'");
            }
        }

        public void OpenSceneSync(string nextSceneName)
        {
            if (loaderManager != null)
            {
                loaderManager.OpenSceneSync(nextSceneName);
            }
            else
            {
                Debug.LogWarning("LoaderManager not available. Cannot open scene '" + nextSceneName + "'");
            }
        }

        /// <summary>
        /// Reloads through the manager's synchronous path.
        /// </summary>
        public void ReloadScene()
        {
            if (loaderManager != null)
            {
                loaderManager.ReloadScene();
            }
            else
            {
                Debug.LogWarning("LoaderManager not available. Cannot reload scene");
            }
        }

        /// <summary>
        /// Show and hide use the manager's animated, non-instant default.
        /// </summary>
        public void LoaderShow()
        {
            if (loaderManager != null)
            {
                loaderManager.LoaderShow();
            }
            else
            {
                Debug.LogWarning("LoaderManager not available. Cannot show loader");
            }
        }

        public void LoaderHide()
        {
            if (loaderManager != null)
            {
                loaderManager.LoaderHide();
            }
            else
            {
                Debug.LogWarning("LoaderManager not available. Cannot hide loader");
            }
        }
    }
}
