/*
 * Fills one achievement card from an AchievementItem: title, description and both icons. Only the
 * icon that matches the item's completion state is left active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.lantavik.gamemgmt;

namespace com.lantavik.travelchef
{
public class VisualAchievement : MonoBehaviour 
{
    public Image iconOn;
    public Image iconOff;

    public Text title;
    public Text description;

    [Header("Do not set ----------------------")]
    public AchievementItem achievementItem;

    // COMPONENTS ----------------------------------------------------------
    // ---------------------------------------------------------------------
    private void Start()
    {
        // Also runs after the item was set right after Instantiate, redrawing with the same item.
        SetProperties();
    }

    // METHODS -------------------------------------------------------------
    // ---------------------------------------------------------------------

    public void SetAchievementItem(AchievementItem achItem)
    {
        achievementItem = achItem;
        SetProperties();
    }
    

    protected void SetProperties()
    {
        // With no item, the card keeps the prefab's text and sprites.
        if(achievementItem != null)
        {
            title.text = achievementItem.title;
            description.text = achievementItem.description;
            // Both sprites are assigned whenever an item is set; only their active state depends
            // on completion.
            iconOn.sprite = achievementItem.icon;
            iconOff.sprite = achievementItem.iconLocked;

            if (!achievementItem.IsCompleted())
            {
                iconOff.gameObject.SetActive(true);
                iconOn.gameObject.SetActive(false);
            }
            else
            {
                iconOff.gameObject.SetActive(false);
                iconOn.gameObject.SetActive(true);
            } 
            
        }


    }
}

}
