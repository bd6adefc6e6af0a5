/*
 * Describes one achievement as a Unity asset and decides whether it is earned by reading a named
 * integer stat from GameManager.instance.gamePlayerPrefs and comparing it with a threshold. The
 * completed flag is the only runtime state. Callers change it through CheckCompletion,
 * CompleteWithoutCheck or SetUncompleted, and CheckCompletion only ever moves it from false to
 * true.
 */
using UnityEngine;

namespace com.lantavik.gamemgmt
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "AchievementItem", menuName = "ScriptableObject/NewAchievement", order = 1)]
    public class AchievementItem: ScriptableObject
    {
        /// <summary>
        /// Comparison applied as stat OP value; none has no case in CheckCompletion, so an item
        /// using it never completes through a check.
        /// </summary>
        public enum Condition
        {
            none,
            more,
            more_eq,
            less,
            less_eq,
            eq
        }

        public bool completed;
        public int position;

        [Header("Configuration ------------")]
        public string stat;
        public Condition condition;
        public int value;

        
        public bool enabled = true;

        public string uid = string.Empty;
        public string title = string.Empty;
        public string description = string.Empty;
        public Sprite icon;

        public Sprite iconLocked;


        public bool IsCompleted()
        {
            return this.completed;
        }

        /// <summary>
        /// Returns true only when this call changed the flag, so a second call on an already
        /// completed item returns false.
        /// </summary>
        public bool CompleteWithoutCheck()
        {
            bool prevStatus = completed;
            this.completed = true;
            return prevStatus != this.completed;
        }

        public void SetUncompleted()
        {
            this.completed = false;
        }

        /// <summary>
        /// An item already completed returns true at once without reading its stat.
        /// </summary>
        public bool CheckCompletion()
        {
            if (IsCompleted())
            {
                return this.completed;
            }

            System.Type t = GameManager.instance.gamePlayerPrefs.GetType();
            // The stat name is looked up as a public property getter on the prefs object, so stat
            // "score" finds get_score. When no such getter exists, the item is left as it is and
            // false is returned.
            System.Reflection.MethodInfo m = t.GetMethod("get_" + stat);

            if (m != null)
            {
                // The getter's result is unboxed to int, so the property must return int.
                int statValue = (int) m.Invoke(GameManager.instance.gamePlayerPrefs, null);

                // With a stat of 120, condition more_eq and value 100, the test 120 >= 100 sets
                // completed; with less, the flag would stay false.
                switch (this.condition)
                {
                    case Condition.eq:
                        if (statValue == this.value)
                        {
                            this.completed = true;
                        }

                        break;
                    case Condition.more:
                        if (statValue > this.value)
                        {
                            this.completed = true;
                        }

                        break;
                    case Condition.more_eq:
                        if (statValue >= this.value)
                        {
                            this.completed = true;
                        }

                        break;
                    case Condition.less:
                        if (statValue < this.value)
                        {
                            this.completed = true;
                        }

                        break;
                    case Condition.less_eq:
                        if (statValue <= this.value)
                        {
                            this.completed = true;
                        }

                        break;
                }
            }

            return IsCompleted();
        }
    }
}
