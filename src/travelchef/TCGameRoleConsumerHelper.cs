/*
 * Links a consumer's trigger zones to the consumer above them and passes on only food it may eat.
 * Awake finds that consumer, stores itself in the consumer's consumerHelper field and moves to the
 * helper layer in play mode. Zone entries and exits both pass through FilterFood before reaching
 * the consumer, so exits are judged by the same rules as entries and the consumer's foodInRange
 * count stays paired.
 */
using UnityEngine;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// This class is used to do stuff with consumer animal GameItem instance
    /// </summary>
    public class TCGameRoleConsumerHelper : MonoBehaviour
    {
        public enum Mode
        {
            enter, exit
        }

        [Header("Role settings ---------------")]
        private TCGameRoleConsumer consumerRole;

        private void Awake()
        {
            // GetComponentInParent also searches this object, and a consumer must be found here or
            // in a parent for the next line to work.
            consumerRole = transform.GetComponentInParent<TCGameRoleConsumer>(); // Get animal consumer from parent
            consumerRole.consumerHelper = this;
            if (Application.isPlaying)
            {
                gameObject.layer = LayerMask.NameToLayer(GamePlayManager.Settings.consumerHelperLayer);
            }
        }

        public void OnFoodEnterZone(TCGameRoleFood food, TCGameRoleConsumerHelperZone.Zone zone)
        {
            if (FilterFood(food, Mode.enter))
            {
                consumerRole.Log("ConsumerHelper: OnFoodEnterZone " + zone.ToString() + " > " + food.gameObject.name + " ACCEPTED!");
                consumerRole.OnFoodEnterZone(food, zone);
            }
            else
            {
                consumerRole.Log("ConsumerHelper: OnFoodEnterZone " + zone.ToString() + " > " + food.gameObject.name + " IGNORED!");
            }
        }

        public void OnFoodExitZone(TCGameRoleFood food, TCGameRoleConsumerHelperZone.Zone zone)
        {
            if (FilterFood(food, Mode.exit))
            {
                consumerRole.Log("ConsumerHelper: OnFoodExitZone " + zone.ToString() + " > " + food.gameObject.name + " ACCEPTED!");
                consumerRole.OnFoodExitZone(food, zone);
            }
            else
            {
                consumerRole.Log("ConsumerHelper: OnFoodExitZone " + zone.ToString() + " > " + food.gameObject.name + " IGNORED!");
            }
        }

        /// <summary>
        /// Refuses everything outside the simulation, and refuses food made by this game item's own
        /// producer, so that item never eats its own output. After that, allowAnyFood, then a
        /// non-empty custom list, then the animal's food list decide, in that order; an empty
        /// custom list falls through to the animal list.
        /// </summary>
        private bool FilterFood(TCGameRoleFood food, Mode mode)
        {
            if (!consumerRole.gameItem.gameplayManager.isPlayingSimulation)
            {
                return false;
            }

            // Check for food compatibility with this animal
            if (food.originProducer != null && food.originProducer == consumerRole.gameItem.roleProducer) // var != null is safe, when == null ignores the condition
            {
                return false;
            }
            if (consumerRole.allowAnyFood)
            {
                return true;
            }
            else if (consumerRole.allowCustomFood != null && consumerRole.allowCustomFood.Length > 0) // Check on prefer food first
            {
                foreach (FoodScriptableObject customFood in consumerRole.allowCustomFood)
                {
                    if (customFood == food.foodObject)
                    {
                        return true;
                    }
                }
            }
            else if (consumerRole.animalObject != null) // Check on animal food
            {
                foreach (FoodScriptableObject customFood in consumerRole.animalObject.food)
                {
                    if (customFood == food.foodObject)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
