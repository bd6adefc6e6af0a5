/*
 * Tracks how full a consumer is and drives its mouth animations as food comes near and is eaten. A
 * helper passes on food that enters its Open or Eat zone to OnFoodEnterZone. Open zones count
 * foodInRange and open the mouth. Eat zones call DoFillWithFood, which adds the food's nutrients,
 * consumes the food, updates the optional bar and fires events. When the consumer is full, or
 * after any meal in cannon mode, a producer on the same game item may accept a queue item, and the
 * nutrients are then emptied; otherwise a delayed check plays the full clip. DoKill and DoFail end
 * the alive state, and filling is refused after that.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.travelchef
{
    public class TCGameRoleConsumer : TCGameRole
    {
        // Animations states
        public enum AnimationState
        {
            /// <summary>
            /// Member names become clip names through ToString, so each one must match a clip in
            /// the animator exactly.
            /// </summary>
            idle,
            open,
            close,
            full,
            fail,
            eat,
        }

        /// <summary>
        /// Changing this in the inspector reruns DoUpdateUI, so consume tooltips pick up the new
        /// first allowed food.
        /// </summary>
        [OnValueChanged("DoUpdateUI")]
        [TabGroup("*Consumer")]
        public AnimalScriptableObject animalObject;            // This food is required to feed this animal

        /// <summary>
        /// Takes priority over animalObject in both GetFoodAllowed and the helper's filter, and
        /// DrawPreview shows the icons of the resolved list under this field.
        /// </summary>
        [OnValueChanged("DoUpdateUI")]
        [OnInspectorGUI("DrawPreview")]
        [TabGroup("*Consumer")]
        public FoodScriptableObject[] allowCustomFood;                                  // If this array is filled, consumer will only accept this custom foods always

        /// <summary>
        /// The helper's filter checks this before the custom and animal lists, so when it is true
        /// every food is accepted whatever those lists hold.
        /// </summary>
        [TabGroup("*Consumer")]
        public bool allowAnyFood = false;                                               // If allowCustomFood is empty, accept food from allowedAnimal, if allowedAnimal is empty, accept any type of food

        /// <summary>
        /// Makes the full check in DoFillWithFood run after every meal, and copies the last eaten
        /// food and quantity into the producer's queue item.
        /// </summary>
        [TabGroup("*Consumer")]
        public bool cannonMode;                                                         // If true, when this consumer get full, it will find the origin producer and recreate the food (like a cannon)

        [TabGroup("*Consumer")]
        public string[] eatSounds;                                                      // Sounds to play when this consumer eat food

        [TabGroup("*Consumer")]
        public string[] killSounds;                                                     // Sounds to play when this consumer is killed

        /// <summary>
        /// Passed on to the food's consume call, which then runs its shrink tweens three times
        /// faster.
        /// </summary>
        [TabGroup("*Consumer")]
        public bool eatFastMode;                                                        // Eat animation fast mode

        /// <summary>
        /// When unset, eaten food shrinks where it is instead of flying to this point.
        /// </summary>
        [TabGroup("Refs", Order = 2)]
        public Transform mouthPosition;                                                 // Mouth position where food will enter

        [TabGroup("Refs", Order = 2)]
        public TCGameNutrientsBar nutrientsBar;                                         // Bar where food will be represented (optional)

        [TabGroup("Events", Order = 3)]
        public UnityEvent onFillWithFood;

        [TabGroup("Events", Order = 3)]
        public UnityEvent onUnfillNutrients;

        [TabGroup("Events", Order = 3)]
        public UnityEvent onFail;

        [TabGroup("Events", Order = 3)]
        public UnityEvent onKill;

        /// <summary>
        /// Fill threshold: IsFull is true once nutrientsFilled reaches it, so a value of 0 counts
        /// as full from the start and every fill is refused.
        /// </summary>
        [TabGroup("*Consumer")]
        public int nutrientsCapacity = 100;

        /// <summary>
        /// Raised by DoFillWithFood and lowered by DoUnfillNutrients; Awake resets it to 0.
        /// </summary>
        [TabGroup("DoNotSet", Order = 10)]
        public int nutrientsFilled = 0;

        [TabGroup("DoNotSet", Order = 10)]
        [ReadOnly]
        public int foodInRange = 0;                                                     // (read only) When food closer to neutral, we need to increase this

        /// <summary>
        /// Assigned by the helper's Awake when it finds this consumer on its own object or a
        /// parent.
        /// </summary>
        [System.NonSerialized]
        public TCGameRoleConsumerHelper consumerHelper;

        /// <summary>
        /// Recorded on every fill, so cannon mode can hand the same food to the producer.
        /// </summary>
        public FoodScriptableObject lastConsumedFoodObject;                             // Last food consumed

        public int lastConsumedFoodQuantity;                                            // Quantity of last food consumed

        /// <summary>
        /// Cleared by DoPlayFull and set by OnFullComplete, which Start registers for the end of
        /// the full clip.
        /// </summary>
        [TabGroup("DoNotSet", Order = 0)]
        public bool fullComplete = false;                                               // (read only) Set to true when animation is complete

        /// <summary>
        /// Cleared by DoKill and DoFail; only OnFailComplete sets it.
        /// </summary>
        [TabGroup("DoNotSet", Order = 0)]
        public bool failComplete = false;                                               // (read only) Set to true when animation is complete

        /// <summary>
        /// Once false, zone entries, mouth opening, fills and unfills are refused; only DoKill and
        /// DoFail set it to false.
        /// </summary>
        [TabGroup("DoNotSet", Order = 10)]
        public bool alive = true;

        [TabGroup("DoNotSet", Order = 10)]
        public float nutrientsFilledPercent
        {
            get
            {
                // Percent truncated to two decimals: 37 of 120 gives 0.30833 × 10000 = 3083.3,
                // floored to 3083, then divided by 100 to give 30.83; a capacity of 0 or less
                // returns 0 instead of dividing by zero.
                if (nutrientsCapacity > 0)
                {
                    return Mathf.Floor(((float)nutrientsFilled / (float)nutrientsCapacity) * 10000) / 100;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Inspector drawing under allowCustomFood that shows the resolved food icons five per row,
        /// so seven foods give a row of five and then a row of two.
        /// </summary>
        private void DrawPreview()
        {
            FoodScriptableObject[] foodList = GetFoodAllowed();
            if (foodList != null && foodList.Length > 0)
            {
                GUILayout.BeginHorizontal();
                int c = 0;
                foreach (FoodScriptableObject food in foodList)
                {
                    if (c % 5 == 0 && c > 0) // New row
                    {
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal(); // New row
                    }
                    GUILayout.Label(food.foodImage.texture, GUILayout.MaxWidth(50), GUILayout.MaxHeight(50));
                    c++;
                }
                GUILayout.EndHorizontal();
            }
        }

        [Title("UPDATE UI", horizontalLine: true, titleAlignment: TitleAlignments.Left)]
        [PropertyOrder(-1)]
        [Button(ButtonSizes.Large)]
        public void DoUpdateUI()
        {
            UpdateUI();
        }

        /// <summary>
        /// Gives every consume tooltip under this object, inactive ones included, the first allowed
        /// food. At runtime it then marks this object not to be saved and destroys the inactive
        /// tooltips at once.
        /// </summary>
        private void UpdateUI()
        {
            // Update tooltips with editor data
            TCGameTooltip[] listAll = GetComponentsInChildren<TCGameTooltip>(true);
            FoodScriptableObject[] foodsAllowed = GetFoodAllowed();
            if (foodsAllowed.Length > 0)
            {
                foreach (TCGameTooltip tooltip in listAll)
                {
                    if (tooltip != null && tooltip.isConsume)
                    {
                        tooltip.food1Object = foodsAllowed[0];
                        tooltip.DoUpdateUI();
                    }
                }
            }

            // Destroy non active tooltips in runtime
            if (Application.isPlaying)
            {
                gameObject.hideFlags = HideFlags.DontSave;
                foreach (TCGameTooltip tooltip in listAll)
                {
                    if (!tooltip.gameObject.activeSelf)
                    {
                        DestroyImmediate(tooltip.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// A non-empty allowCustomFood wins, then the animal's food list if it has entries;
        /// otherwise allowCustomFood is returned as it is, which may be empty or null.
        /// </summary>
        public FoodScriptableObject[] GetFoodAllowed()
        {
            FoodScriptableObject[] foodsAllowed = allowCustomFood;
            if (foodsAllowed == null || foodsAllowed.Length == 0)
            {
                if (animalObject && animalObject.food.Length > 0)
                {
                    foodsAllowed = animalObject.food;
                }
            }
            return foodsAllowed;
        }

        /// <summary>
        /// Important!
        /// </summary>
        private void Awake()
        {
            // The role type is set in edit mode too, while layer and tag come from the gameplay
            // settings only in play mode; the counters and alive flag start fresh for each
            // instance.
            this.roleType = RoleType.Consumer;
            if (Application.isPlaying)
            {
                gameObject.layer = LayerMask.NameToLayer(GamePlayManager.Settings.producerConsumerLayer);
                gameObject.tag = GamePlayManager.Settings.consumerTag;
            }
            this.nutrientsFilled = 0;
            this.foodInRange = 0;
            this.alive = true;
        }

        protected override void Start()
        {
            base.Start();
            UpdateUI();
            if (nutrientsBar != null)
            {
                nutrientsBar.DoReset();
            }
            // Without a center-of-mass transform, the body's center of mass is pinned to its local
            // origin.
            if (gameItem != null && gameItem.centerOfMassTransform == null && gameItem.rigidbody2D != null)
            {
                // We can set the center of mass always at start point, but we will set at desired position if enabled
                gameItem.rigidbody2D.centerOfMass = Vector2.zero;
            }
            // Hooks the ends of the eat and full clips; the full hook is what sets fullComplete.
            if (animatorTools != null)
            {
                animatorTools.OnClipEnd(AnimationState.eat.ToString(), OnEatComplete);
                animatorTools.OnClipEnd(AnimationState.full.ToString(), OnFullComplete);
            }
        }

        /// <summary>
        /// The nutrients bar becomes visible when the simulation begins.
        /// </summary>
        public override void OnGamePlaySimulation()
        {
            if (nutrientsBar != null)
            {
                nutrientsBar.DoShow();
            }
        }

        /// <summary>
        /// Each Open entry raises foodInRange, so the mouth stays open while any accepted food is
        /// near; an Eat entry feeds at once. A dead consumer ignores all entries.
        /// </summary>
        public void OnFoodEnterZone(TCGameRoleFood food, TCGameRoleConsumerHelperZone.Zone zone)
        {
            if (!alive)
            {
                return;
            }

            Log("Consumer: OnFoodEnterZone " + zone.ToString() + " > " + food.gameObject.name);
            switch (zone)
            {
                case TCGameRoleConsumerHelperZone.Zone.Open:
                    foodInRange++;
                    DoOpenMouth();
                    break;
                case TCGameRoleConsumerHelperZone.Zone.Eat:
                    DoFillWithFood(food);
                    break;
            }
        }

        /// <summary>
        /// Unlike entry, this has no alive check, so the count still falls as food leaves; leaving
        /// the Eat zone does nothing.
        /// </summary>
        public void OnFoodExitZone(TCGameRoleFood food, TCGameRoleConsumerHelperZone.Zone zone)
        {
            Log("Consumer OnFoodExitZone " + zone.ToString() + " > " + food.gameObject.name);
            switch (zone)
            {
                case TCGameRoleConsumerHelperZone.Zone.Open:
                    foodInRange--;
                    DoCloseMouth();
                    break;
                case TCGameRoleConsumerHelperZone.Zone.Eat:
                    break;
            }
        }

        /// <summary>
        /// Starts the open clip only from idle or close, so further entries while the mouth is
        /// already open don't restart it; the return value tells whether it played.
        /// </summary>
        public bool DoOpenMouth()
        {
            if (alive && animatorTools != null)
            {
                if (animatorTools.currentClip == AnimationState.idle.ToString() || animatorTools.currentClip == AnimationState.close.ToString())
                {
                    animatorTools.Play(AnimationState.open.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Closes only when no food is left in range and the open clip is the current one.
        /// </summary>
        public bool DoCloseMouth()
        {
            // Inconsistency avoid
            if (foodInRange < 0)
            {
                foodInRange = 0;
            }
            if (foodInRange == 0 && animatorTools != null) // Export all foods on the zone
            {
                if (animatorTools.currentClip == AnimationState.open.ToString())
                {
                    // With the open clip 0.3 through, close is played with 1 - 0.3 = 0.7.
                    animatorTools.Play(AnimationState.close.ToString(), 1 - animatorTools.GetCurrentClipTime()); // Split play, cuz we dont want to wait until animation completes
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A disabled object counts as not alive even while alive is still true.
        /// </summary>
        public bool IsAlive()
        {
            return (gameObject.activeInHierarchy && alive);
        }

        public bool IsAliveAndFull()
        {
            return (gameObject.activeInHierarchy && alive && IsFull());
        }

        public bool IsFull()
        {
            return (nutrientsFilled >= nutrientsCapacity);
        }

        /// <summary>
        /// Returns the animal's mustBeFull setting, and false when there is no animal.
        /// </summary>
        public bool IsRequired()
        {
            if (animalObject != null)
            {
                return animalObject.mustBeFull;
            }
            return false;
        }

        /// <summary>
        /// First cancels any pending full check, so a check started by an earlier meal doesn't run
        /// while this one is handled. Then it refuses consumed or empty food, a dead consumer and
        /// one that is already full.
        /// </summary>
        public bool DoFillWithFood(TCGameRoleFood food)
        {
            StopCoroutine("CheckForFullCoroutine");
            if (food.IsConsumed() || food.GetNutrientsAmount() <= 0)
            {
                Log("Food already consumed or it has no nutrients.");
                return false;
            }
            if (!alive)
            {
                Log("Consumer is not alive, cannot fill.");
                return false;
            }

            // Check for IsFull, we dont want to eat if its already full
            if (IsFull())
            {
                Log("Consumer is full of nutrients, cannot fill. Capacity: " + nutrientsCapacity);
                return false;
            }

            // Add nutrients to this consumer
            Log("Consumer: FillWithFood " + food.gameObject.name + " with " + food.GetNutrientsAmount()
                + " total nutrients. Percent filled: " + nutrientsFilledPercent);
            // Nutrients are added before TriggerConsume, which marks the food consumed so
            // GetNutrientsAmount returns 0 after that. For example, nutrientsAmount 10 × quantity
            // 3 adds 30, and the total may go past capacity.
            nutrientsFilled += food.GetNutrientsAmount();
            if (animatorTools != null)
            {
                animatorTools.RewindAndPlay(AnimationState.eat.ToString());
            }
            lastConsumedFoodObject = food.foodObject;
            lastConsumedFoodQuantity = food.foodQuantity;
            food.TriggerConsume(this, eatFastMode);

            // Trigger event
            if (onFillWithFood != null)
            {
                onFillWithFood.Invoke();
            }

            // Update bar if exists
            if (nutrientsBar != null)
            {
                // The bar gets the percent rounded up, so 30.83 shows as 31.
                nutrientsBar.amountPercent = Mathf.CeilToInt(nutrientsFilledPercent);
            }

            // See if it's full after fill
            if (IsAliveAndFull() || cannonMode) // (cannon mode) if alive, for sure its full. If not alive, we want to recreate food at producer always
            {
                Log("Consumer: Filled completely!");
                // A producer on the same game item is asked for a queue item; when it returns one,
                // all the nutrients are emptied so the consumer can fill again.
                if (gameItem.roleProducer != null)
                {
                    TCGameRoleProducer.ProducerQueueItem producerItem = gameItem.roleProducer.AddConsumerItem();
                    if (cannonMode && producerItem != null) // If cannon mode, we will use the same food eated to the producer
                    {
                        producerItem.customFoodObject = lastConsumedFoodObject;
                        producerItem.customFoodQuantity = lastConsumedFoodQuantity;
                    }
                    if (producerItem != null)
                    {
                        Log("Produce new item!");
                        // Subtracting the whole fill brings nutrientsFilled back to 0.
                        DoUnfillNutrients(nutrientsFilled);
                    }
                }
                // The consumer is still full here only when no queue item was made, so the full
                // clip is scheduled after a short delay.
                if (IsAliveAndFull())
                {
                    StartCoroutine("CheckForFullCoroutine");
                }
            }
            return true;
        }

        /// <summary>
        /// Waits half a second of unscaled time and plays the full clip only if the consumer is
        /// still alive and full, so an unfill or death in the meantime skips it.
        /// </summary>
        IEnumerator CheckForFullCoroutine()
        {
            yield return new WaitForSecondsRealtime(0.5f);
            if (IsAliveAndFull())
            {
                DoPlayFull();
            }
        }

        /// <summary>
        /// Subtracts the amount, restarts the idle clip from its start, fires the event and
        /// refreshes the bar.
        /// </summary>
        public bool DoUnfillNutrients(int amountNutrients)
        {
            if (!alive)
            {
                Log("Consumer is not alive, cannot unfill.");
                return false;
            }
            Log("Consumer: DoUnfillNutrients " + amountNutrients + " nutrients.");
            nutrientsFilled -= amountNutrients;
            if (animatorTools != null)
            {
                animatorTools.RewindAndPlay(AnimationState.idle.ToString());
            }

            // Trigger event
            if (onUnfillNutrients != null)
            {
                onUnfillNutrients.Invoke();
            }

            // Update bar if exists
            if (nutrientsBar != null)
            {
                nutrientsBar.amountPercent = Mathf.CeilToInt(nutrientsFilledPercent);
            }
            return true;
        }

        /// <summary>
        /// Acts only on the first call, which clears alive; later calls do nothing. It pushes the
        /// body up with an impulse of ten times its mass (mass 2 gives 20), plays a random kill
        /// sound and the fail clip, fails the bar and fires onKill.
        /// </summary>
        public void DoKill()
        {
            if (alive)
            {
                alive = false;
                failComplete = false;
                gameItem.rigidbody2D.AddForce(Vector2.up * (gameItem.rigidbody2D.mass * 10), ForceMode2D.Impulse);
                PlayKillSound();
                if (animatorTools != null)
                {
                    animatorTools.Play(AnimationState.fail.ToString());
                }
                // Update bar if exists
                if (nutrientsBar != null)
                {
                    nutrientsBar.DoFail();
                }
                // Trigger event
                if (onKill != null)
                {
                    onKill.Invoke();
                }
            }
        }

        /// <summary>
        /// Same as DoKill but with no push and no sound, and it fires onFail instead of onKill.
        /// </summary>
        public void DoFail()
        {
            if (alive)
            {
                alive = false;
                failComplete = false;
                if (animatorTools != null)
                {
                    animatorTools.Play(AnimationState.fail.ToString());
                }

                // Update bar if exists
                if (nutrientsBar != null)
                {
                    nutrientsBar.DoFail();
                }

                // Trigger event
                if (onFail != null)
                {
                    onFail.Invoke();
                }
            }
        }

        /// <summary>
        /// Clears fullComplete so it can be used again to wait for this playing of the full clip.
        /// </summary>
        public void DoPlayFull()
        {
            fullComplete = false;
            if (animatorTools != null)
            {
                animatorTools.Play(AnimationState.full.ToString(), 0);
            }
        }

        // Check for animation complete

        public void OnEatComplete()
        {
        }

        public void OnFullComplete()
        {
            fullComplete = true;
        }

        public void OnFailComplete()
        {
            failComplete = true;
        }

        public void OnCloseComplete()
        {
            if (animatorTools != null)
            {
                animatorTools.RewindAndPlay(AnimationState.idle.ToString());
            }
        }

        /// <summary>
        /// When a living consumer reaches idle or close, it plays full if it is full, or reopens if
        /// food is still in range. This is how the mouth reopens for food that arrived while it was
        /// closing.
        /// </summary>
        public override void OnAnimatorClipChange(string clipName)
        {
            if (alive)
            {
                if (clipName == AnimationState.idle.ToString() || clipName == AnimationState.close.ToString()) // Check if should call open again on idle or after the close
                {
                    if (IsAliveAndFull())
                    {
                        DoPlayFull();
                    }
                    else if (foodInRange > 0)
                    {
                        DoOpenMouth();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the eat sounds first so they don't overlap; integer Random.Range excludes the
        /// maximum, so the index stays inside the array.
        /// </summary>
        public void PlayKillSound()
        {
            StopSounds();
            if (killSounds != null && killSounds.Length > 0)
            {
                gameplayManager.gameManager.audioManager.PlaySound(killSounds[Random.Range(0, killSounds.Length)]);
            }
        }

        public void PlayEatSound()
        {
            StopSounds();
            if (eatSounds != null && eatSounds.Length > 0)
            {
                gameplayManager.gameManager.audioManager.PlaySound(eatSounds[Random.Range(0, eatSounds.Length)]);
            }
        }

        /// <summary>
        /// Eat sounds are cut off as soon as the end of the simulation starts.
        /// </summary>
        public override void OnGameEndSimulationStart()
        {
            base.OnGameEndSimulationStart();
            StopSounds();
        }

        /// <summary>
        /// Stops only the eat sounds and leaves kill sounds playing.
        /// </summary>
        private void StopSounds()
        {
            if (eatSounds != null && eatSounds.Length > 0)
            {
                foreach (string eatSound in eatSounds)
                {
                    gameplayManager.gameManager.audioManager.StopSound(eatSound);
                }
            }
        }
    }
}
