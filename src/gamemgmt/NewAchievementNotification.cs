/*
 * Shows one achievement at a time as an animated notification. Show accepts an item only while
 * isPlaying is false, fills in the title and icon, and fires the Animator "show" trigger.
 * Animation events from the clips then call AnimationEvent to play the sound and fire "hide". The
 * "SetFinished" event clears isPlaying, which makes IsAvailable true again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// Game manager plugin for HQ New Achievement Notification.
    /// </summary>
    public class NewAchievementNotification : MonoBehaviour
    {
        public Image icon;
        public Text title;

        [Header("Do not set ----------------------")]
        public GameManager gameManager;
        public bool isPlaying = false;

        public AchievementItem achievementItem;

        public UnityAction onAchievementNotificationClick;

        protected Animator animator;

        private void Awake()
        {
            // Taken here, not in Start, so a Show in the frame the notification appears can play.
            this.animator = GetComponent<Animator>();
        }

        // Start is called before the first frame update
        void Start()
        {
            SetProperties();
        }

        protected void SetProperties()
        {
            // With no item set, the title and icon keep their current content.
            if (achievementItem != null)
            {
                title.text = achievementItem.title.ToUpper();
                icon.sprite = achievementItem.icon;
            }
        }

        // Set the achievement item to be displayed by the notification
        protected void SetAchievementItem(AchievementItem achItem, UnityAction onClickAch = null)
        {
            achievementItem = achItem;
            SetProperties();
        }

        public bool IsAvailable()
        {
            return (!isPlaying);
        }

        public void Show(AchievementItem achItem)
        {
            if (!isPlaying)
            {
                isPlaying = true;

                SetAchievementItem(achItem);

                animator.SetTrigger("show");
            }
        }

        /// <summary>
        /// Each event name is checked on its own; names not listed here do nothing.
        /// </summary>
        public void AnimationEvent(string eventName)
        {
            if (eventName.Equals("PlayAchievementSound"))
            {
                GameManager.instance.audioManager.PlaySound("newAchievement", false);
            }

            if (eventName.Equals("SetFinished"))
            {
                isPlaying = false;
            }

            if (eventName.Equals("Hide"))
            {
                animator.SetTrigger("hide");
            }
        }

        public void OnClick()
        {
            // A click starts the hide animation but does not clear isPlaying, which still waits
            // for the "SetFinished" event.
            animator.SetTrigger("hide");

            if (onAchievementNotificationClick != null)
                onAchievementNotificationClick();
        }
    }
}
