/*
 * Rate-me prompt. Opening it records a show-rate-modal action time. The yes button stores the
 * current app version as rated, zeroes the decline count and shows the internal rate-me, while the
 * no button adds one to the decline count; both buttons then close the modal.
 */
using UnityEngine;
using DG.Tweening;
using com.lantavik.ui;
using com.lantavik.tools;

namespace com.lantavik.travelchef
{
    public class TCRateMeModal : GenericModalInitializer
    {
        [Header("DO NOT SET ----------------------")]
        public TravelChefGameManager gameManager;
        private GenericModal modal;

        private void Start()
        {
            gameManager = TravelChefGameManager.instance;
            modal = GetComponent<GenericModal>();
        }

        public void OpenModal()
        {
            modal.ModalOpen();
            CUtils.SetActionTime("show-rate-modal");
            Debug.Log("Opened at " + CUtils.GetCurrentTimeString());
        }

        public void OnRateYesButton()
        {
            gameManager.GetPlayerPrefs().SetRatedVersion(Application.version);
            gameManager.GetPlayerPrefs().userDeclinedRateTimes = 0;
            gameManager.DisplayInternalRateMe();
            modal.ModalClose();
        }

        public void OnDontRateButton()
        {
            gameManager.GetPlayerPrefs().userDeclinedRateTimes++;
            modal.ModalClose();
        }
    }
}
