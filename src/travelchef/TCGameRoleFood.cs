/*
 * Holds a food item's nutrient value, the producer that made it and whether it has been eaten. A
 * consumer reads GetNutrientsAmount and then calls TriggerConsume, which marks the food consumed
 * once and plays a DOTween shrink before the game item is destroyed. When the consumer has a mouth
 * point, the food also flies there while shrinking. SetOriginProducer records the maker and
 * quantity; the helper's filter compares that maker with the consumer's own producer.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.travelchef
{
    public class TCGameRoleFood : TCGameRole
    {
        [TabGroup("Settings", Order = 10)]
        public FoodScriptableObject foodObject;

        [TabGroup("Events", Order = 0)]
        public UnityEvent onConsumed;

        [TabGroup("Events", Order = 0)]
        public UnityEvent onProduced;

        [TabGroup("Settings", Order = 10)]
        public int foodQuantity = 1;

        /// <summary>
        /// Set once by TriggerConsume and never cleared in this class; while it is set, the
        /// nutrients read as zero.
        /// </summary>
        private bool isConsumed;

        /// <summary>
        /// Lets the body of Awake run only once, since UpdateUI also calls Awake directly.
        /// </summary>
        private bool awake;

        [TabGroup("DoNotSet", Order = 10)]
        public SpriteRenderer foodSprite;

        [TabGroup("DoNotSet", Order = 10)]
        public TCGameRoleProducer originProducer;

        /// <summary>
        /// Keeps the current foodQuantity and only sets the producer.
        /// </summary>
        public void SetOriginProducer(TCGameRoleProducer originProducer)
        {
            SetOriginProducer(originProducer, foodQuantity);
        }

        public void SetOriginProducer(TCGameRoleProducer originProducer, int customFoodQuantity)
        {
            this.originProducer = originProducer;
            this.foodQuantity = customFoodQuantity;
        }


        public int GetNutrientsAmount()
        {
            if (isConsumed)
            {
                return 0;
            }
            else
            {
                // Nutrients scale with quantity, so 10 × 3 gives 30; once consumed, this returns
                // 0, so a second consumer gets nothing.
                return foodObject.nutrientsAmount * foodQuantity;
            }
        }

        private void Awake()
        {
            if (awake)
            {
                return;
            }
            awake = true;
            this.roleType = RoleType.Food;
            if (Application.isPlaying)
            {
                gameObject.layer = LayerMask.NameToLayer(GamePlayManager.Settings.foodLayer);
                gameObject.tag = GamePlayManager.Settings.foodTag;
            }
            this.foodSprite = GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Applies an impulse in the body's local frame, so the force turns with the food; nothing
        /// happens without a body.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            if (gameItem.rigidbody2D != null)
            {
                gameItem.rigidbody2D.AddRelativeForce(force, ForceMode2D.Impulse);
            }
        }

        public void TriggerProduce()
        {
            if (onProduced != null)
            {
                onProduced.Invoke();
            }
        }

        /// <summary>
        /// Only the first call does anything; the consumer's mouth point decides between flying
        /// into it and shrinking in place.
        /// </summary>
        public void TriggerConsume(TCGameRoleConsumer consumerRole, bool fastMode = false)
        {
            if (!isConsumed)
            {
                isConsumed = true;
                if (onConsumed != null)
                {
                    onConsumed.Invoke();
                }
                if (consumerRole.mouthPosition != null)
                {
                    TriggerBlackHoleDestroy(consumerRole.mouthPosition, fastMode);
                }
                else
                {
                    TriggerStandardDestroy(fastMode);
                }
            }
        }

        public bool IsConsumed()
        {
            return isConsumed;
        }

        private void TriggerStandardDestroy(bool fastMode = false)
        {
            gameItem.DisableRigidbody();
            // Fast mode divides the duration by three, so 0.2 s becomes about 0.067 s.
            float consumeSpeed = 0.2f;
            if (fastMode)
            {
                consumeSpeed /= 3;
            }
            // SetUpdate(true) runs the tween on unscaled time, so it finishes even at a time scale
            // of 0; destruction waits for the shrink to end.
            gameObject.transform.DOScale(Vector3.zero, consumeSpeed).SetUpdate(true).OnComplete(() =>
            {
                gameItem.TriggerDestroy();
            });
        }

        private void TriggerBlackHoleDestroy(Transform mouthPosition, bool fastMode = false)
        {
            gameItem.DisableRigidbody();
            // The move takes 0.3 s and the shrink 0.4 s (0.1 s and about 0.133 s in fast mode), so
            // the food reaches the mouth before it vanishes; only the shrink ends in destruction.
            float blackHoleSpeed = 0.3f;
            float consumeSpeed = 0.4f;
            if (fastMode)
            {
                blackHoleSpeed /= 3;
                consumeSpeed /= 3;
            }
            gameObject.transform.DOMove(mouthPosition.position, blackHoleSpeed).SetUpdate(true);
            gameObject.transform.DOScale(Vector3.zero, consumeSpeed).SetUpdate(true).OnComplete(() =>
            {
                gameItem.TriggerDestroy();
            });
        }

        [Title("UPDATE UI", horizontalLine: true, titleAlignment: TitleAlignments.Left)]
        [PropertyOrder(-1)]
        [Button(ButtonSizes.Large)]
        public void DoUpdateUI()
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Running Awake first makes sure foodSprite is set when this is called from the
            // inspector.
            Awake();
            if (foodObject != null)
            {
                foodSprite.sprite = null;
                if (foodObject != null)
                {
                    PolygonCollider2D currentPoly = GetComponent<PolygonCollider2D>();
                    foodSprite.sprite = foodObject.foodImage;
                    // Update collider
                    PolygonCollider2D newPoly = gameObject.AddComponent<PolygonCollider2D>();
                    currentPoly.points = newPoly.points;
                    DestroyImmediate(newPoly); // Remove after update
                }
            }
        }
    }
}
