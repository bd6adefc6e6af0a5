using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace com.lantavik.travelchef
{
    /// <summary>
    /// Producer role: makes food items from a queue during the simulation, one every
    /// produceInterval seconds, pushed out from the spawn point. The queue gets initialItems when
    /// the simulation starts, and one more item each time a consumer on the same item asks for it.
    /// </summary>
    public class TCGameRoleProducer : TCGameRole
    {
        [System.Serializable]
        public class ProducerQueueItem
        {
            // Empty values use the producer's own food and quantity.
            public FoodScriptableObject customFoodObject;
            public int customFoodQuantity;
        }

        [TabGroup("*Producer")]
        public FoodScriptableObject foodObject;

        [TabGroup("*Producer")]
        public int foodQuantity = 1;

        [TabGroup("*Producer")]
        public int initialItems = 1;                                                    // Items queued when the simulation starts

        [TabGroup("*Producer")]
        public float produceInterval = 0.5f;                                            // Scaled seconds before each item

        [TabGroup("*Producer")]
        public Vector2 produceForce = Vector2.zero;                                     // Impulse relative to the new item's rotation

        [TabGroup("Refs", Order = 2)]
        public Transform spawnPoint;                                                    // Where items appear (this transform when empty)

        private Queue<ProducerQueueItem> queue;
        private bool producing = false;

        private void Awake()
        {
            this.roleType = RoleType.Producer;
            if (Application.isPlaying)
            {
                gameObject.layer = LayerMask.NameToLayer(GamePlayManager.Settings.producerConsumerLayer);
                gameObject.tag = GamePlayManager.Settings.producerTag;
            }
            queue = new Queue<ProducerQueueItem>();
        }

        public bool IsWorking()
        {
            return producing || queue.Count > 0;
        }

        /// <summary>
        /// Queues one item and returns it, so the caller can still set its custom food before it is
        /// made (the item is made after produceInterval at the earliest).
        /// </summary>
        public ProducerQueueItem AddConsumerItem()
        {
            ProducerQueueItem item = new ProducerQueueItem();
            queue.Enqueue(item);
            if (gameplayManager != null && gameplayManager.isPlayingSimulation)
            {
                StartProducing();
            }
            return item;
        }

        public override void OnGamePlaySimulation()
        {
            for (int i = 0; i < initialItems; i++)
            {
                queue.Enqueue(new ProducerQueueItem());
            }
            StartProducing();
        }

        public override void OnGameEndSimulationStart()
        {
            StopCoroutine("ProduceCoroutine");
            queue.Clear();
            producing = false;
        }

        private void StartProducing()
        {
            if (!producing && queue.Count > 0)
            {
                StartCoroutine("ProduceCoroutine");
            }
        }

        IEnumerator ProduceCoroutine()
        {
            producing = true;
            while (queue.Count > 0)
            {
                yield return new WaitForSeconds(produceInterval);
                TCGameRoleFood food = Produce(queue.Dequeue());
                // The new item's TCGameItem finds its rigidbody in Start, so the push waits a frame.
                yield return null;
                if (food != null && food.gameItem != null)
                {
                    food.AddForce(produceForce);
                }
            }
            producing = false;
        }

        private TCGameRoleFood Produce(ProducerQueueItem item)
        {
            FoodScriptableObject food = item.customFoodObject != null ? item.customFoodObject : foodObject;
            TCGameRoleFood foodPrefab = food != null ? food.GetFoodPrefab() : null;
            if (foodPrefab == null)
            {
                Debug.LogWarning("TCGameRoleProducer '" + gameObject.name + "': no food prefab to produce");
                return null;
            }
            Transform origin = spawnPoint != null ? spawnPoint : transform;
            Transform parent = gameplayManager != null ? gameplayManager.foodTransform : null;
            TCGameRoleFood newFood = Instantiate(foodPrefab, origin.position, origin.rotation, parent);
            newFood.SetOriginProducer(this, item.customFoodQuantity > 0 ? item.customFoodQuantity : foodQuantity);
            newFood.TriggerProduce();
            if (gameItem != null)
            {
                Log("Produced " + food.id + " x" + newFood.foodQuantity);
            }
            return newFood;
        }
    }
}
