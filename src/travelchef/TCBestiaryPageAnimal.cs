/*
 * Shows one animal slot on a bestiary page: name, picture, download button and food icons, in a
 * locked or unlocked form decided by the animal's IsUnlocked. The page's UpdateUI calls SetAnimal,
 * which stores the animal and redraws; Start redraws again. A null animal hides the slot by
 * setting its canvas alpha to 0. Initialize links the slot to its page and book, which
 * OnPhotoClick needs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.lantavik.travelchef
{
public class TCBestiaryPageAnimal : MonoBehaviour
{
    [Sirenix.OdinInspector.Title("References")]
    public CanvasGroup          contentCanvas;
    public Text                 animalName;
    public Image                animalImage;
    public GameObject           buttonDownload;
    
    public TCBestiaryPageAnimalFood[]   food;


    [Sirenix.OdinInspector.Title("Settings")]
    public AnimalScriptableObject   animal;

    [HideInInspector]
    public TravelChefGameManager    gameManager;

    TCBestiaryPage              page;
    TCBestiary                  bestiary;

//OBJECT COMPONENTS =====================================================================================================================
//=======================================================================================================================================
//
    public void SetAnimal(AnimalScriptableObject animal)
    {
        this.animal     = animal;
        UpdateUI();
    }

    public void Start()
    {
        gameManager     = TravelChefGameManager.instance;
        UpdateUI();
    }

    [ContextMenu("Update UI with WORLD Settings")]
    [Sirenix.OdinInspector.Title("UPDATE UI")][Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Large), Sirenix.OdinInspector.PropertyOrder(-1)]
    public void UpdateUI()
    {
        if(animal != null)
        {
            contentCanvas.alpha     = 1;

            bool unlocked           = animal.IsUnlocked();
            // Each food icon takes the animal's unlocked state, so the foods show as locked or
            // unlocked together. Slots beyond the animal's food list get null and hide.
            for (int i = 0; i < food.Length; i++) 
            {
                if(i < animal.food.Length)
                {
                    food[i].SetFood(animal.food[i], unlocked);
                }
                else
                {
                    food[i].SetFood(null, false);   
                }
            }

            // Locked animals show their locked name and image and hide the download button.
            if(unlocked)
            {
                animalName.text         = animal.name;
                animalImage.sprite      = animal.unlockedImage;
                buttonDownload.SetActive(true);
            }
            else
            {
                animalName.text         = animal.lockedName;
                animalImage.sprite      = animal.lockedImage;
                buttonDownload.SetActive(false);
            }

            
        }
        else
        {
            // Only alpha changes; the children keep their previous text and sprites.
            contentCanvas.alpha     = 0;
        }
    }

    //HELPERS ====================================================================================================
    //============================================================================================================
    public void Initialize(TCBestiaryPage page, TCBestiary bestiary)
    {
        // OnPhotoClick reads bestiary, so this must run before a photo is clicked.
        this.page 		= page;
        this.bestiary 	= bestiary;
    }
    
    //ACTIONS ====================================================================================================
    //============================================================================================================
    //
    public void OnPhotoClick()
    {
        // Only unlocked animals open the view window, and only when the album has one; an empty
        // slot opens nothing.
        if(animal != null && animal.IsUnlocked() && bestiary.viewAnimalModal != null)
        {
            bestiary.viewAnimalModal.OpenModalAnimal(animal);
        }
    }
}

}
