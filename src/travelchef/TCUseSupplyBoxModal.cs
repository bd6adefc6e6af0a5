/*
 * Shows whether the player can spend a supply box on a clue for the current level. The content
 * objects and title text are swapped according to whether the stored box count is above zero.
 * Start caches the game manager and the sibling get-supply modal and animator, runs Initialize
 * once, and starts a polling loop. The loop refreshes the content only when the count crosses
 * between zero and nonzero. The clue button asks the gameplay manager for a clue and passes this
 * modal's close method as the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
    public class TCUseSupplyBoxModal : MonoBehaviour
    {
        [Header("REFERENCES-------------")]
        public Text title;
        public GameObject clueContent;
        public GameObject noClueContent;
        public GameObject noVideoText;

        [Header("DO NOT SET-------------")]
        private bool hasSupplyBoxes;
        private bool showButtonAnimation = true;
        private string textNoBoxes = "You don't have clueboxes";
        private string textBoxes = "You can use a \nclue for this level";
        private bool getSupplyBoxAvailable;
        private TravelChefGameManager gameManager;
        private Animator animator;
        private TCGetSupplyBoxModal getSupplyModal;

        void Start()
        {
            gameManager = TravelChefGameManager.instance;
            getSupplyModal = GetComponent<TCGetSupplyBoxModal>();
            animator = GetComponent<Animator>();
            Initialize();

            // Stopping the coroutine by name before starting it keeps a single polling loop
            // running.
            StopCoroutine("UpdateContentCoroutine");
            StartCoroutine("UpdateContentCoroutine");
        }

        public void OnClickBoosterClue()
        {
            gameManager.gamePlayManager.GetClueBooster(GetComponent<GenericModal>().DoModalClose);
        }

        public void Initialize()
        {
            getSupplyModal.SetVideoButtonPosition(false);
            getSupplyModal.SetVideoButtonAnimation(true);
            UpdateContent();
        }

        IEnumerator UpdateContentCoroutine()
        {
            while (true)
            {
                int boxes = gameManager.GetPlayerPrefs().PlayerTotalSupplyBoxes;
                // Only a change of state triggers a refresh. For example, with the flag false and
                // 2 boxes, the flag becomes true and the content updates. A later count of 3
                // leaves the flag true, so nothing is redrawn.
                if ((!hasSupplyBoxes && boxes > 0) || (hasSupplyBoxes && boxes == 0))
                {
                    hasSupplyBoxes = boxes > 0;
					UpdateContent();
                }

                // Real-time waiting keeps the poll running while Time.timeScale is zero.
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }
        private void UpdateContent()
        {
            clueContent.SetActive(hasSupplyBoxes);
            noClueContent.SetActive(!hasSupplyBoxes);
            noVideoText.SetActive(!hasSupplyBoxes);
            if (!hasSupplyBoxes)
            {
                title.text = textNoBoxes;
            }
            else
            {
                title.text = textBoxes;
            }
        }
    }

}
