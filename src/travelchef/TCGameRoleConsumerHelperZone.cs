/*
 * Reports food crossing this trigger collider to the helper above it, tagged with the zone set on
 * this object: Open zones let the consumer open its mouth, and Eat zones feed it. Objects without
 * a food role are ignored.
 */
using UnityEngine;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// This class is used to do stuff with GameItem helper zones
    /// </summary>
    public class TCGameRoleConsumerHelperZone : MonoBehaviour
    {
        public enum Zone
        {
            Open, Eat
        };

        public Zone zone;

        [Header("Role settings ---------------")]
        private TCGameRoleConsumerHelper consumerHelper;

        private void Awake()
        {
            consumerHelper = transform.GetComponentInParent<TCGameRoleConsumerHelper>();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // The food role has to sit on the same object as the collider that crossed the
            // trigger.
            TCGameRoleFood food = collision.gameObject.GetComponent<TCGameRoleFood>();
            if (food != null)
            {
                consumerHelper.OnFoodEnterZone(food, zone);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            TCGameRoleFood food = collision.gameObject.GetComponent<TCGameRoleFood>();
            if (food != null)
            {
                consumerHelper.OnFoodExitZone(food, zone);
            }
        }
    }
}
