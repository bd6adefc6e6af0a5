/*
 * Shows one food icon under a bestiary animal, with a locked or unlocked overlay. SetFood stores
 * the food and its unlocked flag and redraws at once; Start redraws with whatever values are
 * already set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
public class TCBestiaryPageAnimalFood : MonoBehaviour
{
    [Sirenix.OdinInspector.Title("References")]
    public CanvasGroup          canvasGroup;
    public RectTransform        lockedRect;
    public RectTransform        unlockedRect;
    public Image                foodImage;


    [Sirenix.OdinInspector.Title("Settings")]
    public FoodScriptableObject food;
    public bool                 foodUnlocked;

    //HELPERS ---------------------------------------------------------------------------------------
    //-----------------------------------------------------------------------------------------------

    public void SetFood(FoodScriptableObject food, bool foodUnlocked)
    {
        this.food   = food;
        this.foodUnlocked   = foodUnlocked;
        // Redraws immediately, so a page update is visible without waiting for Start.
        UpdateUI();
    }

    public void Start()
    {
        UpdateUI();
    }

    //HELPERS ====================================================================================================
    //============================================================================================================
    [ContextMenu("Update UI with WORLD Settings")]
    [Sirenix.OdinInspector.Title("UPDATE UI")][Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Large), Sirenix.OdinInspector.PropertyOrder(-1)]
    public void UpdateUI()
    {
        if(food != null)
        {
            canvasGroup.alpha   = 1;
            foodImage.sprite    = food.foodImage;

            // Exactly one of the two overlays is active at a time; the food image is set in both
            // states.
            if(!foodUnlocked)
            {
                lockedRect.gameObject.SetActive(true);
                unlockedRect.gameObject.SetActive(false);
            }
            else
            {
                lockedRect.gameObject.SetActive(false);
                unlockedRect.gameObject.SetActive(true);
            }
        }
        else
        {
            // A null food hides the icon through alpha only, leaving the last sprite and overlays
            // in place. The animal slot passes false as the unlocked flag for such empty slots.
            canvasGroup.alpha   = 0;
        }
    }

    //ACTIONS ====================================================================================================
    //============================================================================================================
    //
}

}
