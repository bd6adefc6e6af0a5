/*
 * Receives animation events from this object's animator and, for "playNext", calls ShowNext on the
 * TCIntro found on this object or a parent, advancing the intro.
 */
using UnityEngine;
using DG.Tweening;

namespace com.lantavik.travelchef
{
    public class TCIntroTools : MonoBehaviour
    {

        [Header("DO NOT SET ----------------------")]
        TCIntro introManager;
        Animator animator;

        void Awake()
        {
            introManager = GetComponentInParent<TCIntro>();
            animator = GetComponent<Animator>();
        }

        void AnimationEvent(string eventName)
        {
            if (eventName == "playNext")
            {
                introManager.ShowNext();
            }
        }
    }
}
