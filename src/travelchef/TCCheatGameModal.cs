/*
 * Debug panel that opens only in debug builds or the editor. Opening it runs the caller's onOpen,
 * hides the tutorial pointer and opens the GenericModal, whose close callback runs onClose. Its
 * buttons can show or trace the tutorial and then force the modal closed. Others set
 * Application.targetFrameRate or the gameplay simulation time scale, and Update writes the current
 * frame rate to a text label.
 */
using UnityEngine;
using DG.Tweening;
using com.lantavik.ui;
using UnityEngine.Events;
using UnityEngine.UI;
using com.lantavik.tools;

namespace com.lantavik.travelchef
{
    public class TCCheatGameModal : MonoBehaviour
    {

        [Header("References ----------------------")]
        public Text framerateCounter;

        [Header("DO NOT SET ----------------------")]
        public TravelChefGameManager gameManager;
        public GamePlayManager gamePlayManager;
        private GenericModal modal;

       

        /// <summary>
        /// OnEnable runs before Start, so the modal is already cached when Start resets it.
        /// </summary>
        private void OnEnable()
        {
            modal = gameObject.GetComponent<GenericModal>();
        }

        void Start()
        {
            modal.ResetModal();
            gameManager = TravelChefGameManager.instance;
            gamePlayManager = GamePlayManager.instance;
        }

        public void OpenModal(UnityAction onOpen, UnityAction onClose)
        {
            if (Debug.isDebugBuild || Application.isEditor)
            {
                onOpen();
                gamePlayManager.gameplayBoot.helpPointerScriptTutorial.HideTutorial();

                if (modal != null)
                {
                    // onClose runs whatever success value the modal reports back.
                    modal.ModalOpen(null, (success) =>
                    {
                        onClose();
                    });
                }
                else
                {
                    // Falls back to fetching the component when the cached reference is null.
                    modal = gameObject.GetComponent<GenericModal>();
                    modal.ModalOpen(null, (success) =>
                    {
                        onClose();
                    });
                }
            }
            else
            {
                Debug.LogWarning("Not a debug build");
            }
        }

        public void Close()
        {
            if (modal != null)
            {
                modal.DoModalCloseForced();
            }
        }

        public void DoShowTutorial()
        {
            gamePlayManager.gameplayBoot.helpPointerScriptTutorial.ShowTutorial();
            Close();
        }

        public void DoTraceTutorial()
        {
            gamePlayManager.gameplayBoot.helpPointerScriptTutorial.TraceTutorial();
            Close();
        }

        public void SetTargetFramerate(int frameRate)
        {
            Application.targetFrameRate = frameRate;
        }

        public void SetSimulationScale(float simulationScale)
        {
            gamePlayManager.simulationTimeScale = simulationScale;
        }

        public void Update()
        {
            if (framerateCounter != null)
            {
                // Uses unscaledDeltaTime so the reading ignores Time.timeScale; a frame of 0.0167
                // s gives 1 / 0.0167 ≈ 59.9, which rounds to 60 FPS.
                framerateCounter.text = Mathf.RoundToInt(1f / Time.unscaledDeltaTime).ToString() + " FPS";
            }
        }
    }
}
