/*
 * Animates one bestiary page as a flip made by scaling transforms along X. MoveLeft collapses the
 * front face and its shadow to zero width, then grows the back face to its recorded width;
 * MoveRight plays the reverse. Each flip runs its callback only when its last tween ends. Awake
 * captures the original scales once. Initialize resets the page to its right-hand pose and, on its
 * first call only, fixes the page number, moves the back face into a shared container and links
 * the animal slots. UpdateUI fills the number, flag, logo and animal slots from the world config.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace com.lantavik.travelchef
{
public class TCBestiaryPage : MonoBehaviour
{
    [Title("External References")]
    public RectTransform            backPagesContainer;
    
    [Title("References")]
    public RectTransform            pageFront;
    public RectTransform            pageFrontShadow;
    public RectTransform            pageBack;
    public Text                     worldNumberText;
    public Image                    worldFlagImage;
    public Image                    worldLogoImage;
    public TCBestiaryPageAnimal[]   animals;

    [Title("Settings")]
    public WorldScriptableObject    worldConfig;

    [Title("DoNotSet")]
    public bool                     started;
    /// <summary>
    /// Guards the scale capture so the original scales are recorded once, whether Awake is reached
    /// from Unity or from Start.
    /// </summary>
    public bool                     awake;
    /// <summary>
    /// True while the front face shows on the right; MoveLeft needs it true and MoveRight needs it
    /// false.
    /// </summary>
    public bool                     isRight=true;
    public bool                     isMoving;


    /// <summary>
    /// Full-size scales captured in Awake; flips tween back to these X values.
    /// </summary>
    public Vector3 pageFrontShadowLocalScale;
    public Vector3 pageFrontLocalScale;
    public Vector3 pageBackLocalScale;

    bool            initialized;
    
    public int      pageNumber=-1;
    TCBestiary      bestiary;

//OBJECT COMPONENTS =====================================================================================================================
//=======================================================================================================================================
//
    [Title("UPDATE UI")][Button(ButtonSizes.Large), PropertyOrder(-1)]
    public void DoUpdateUI()
    {
        UpdateUI();
    }

    void Awake()
    {
        if(!awake)
        {
            awake   = true;
            if(Application.isPlaying)
            {
                pageFrontLocalScale  = pageFront.localScale;
                pageFrontShadowLocalScale = pageFrontShadow.localScale;
                pageBackLocalScale   = pageBack.localScale;
            }
        }
    }

    void Start()
    {
        if(!started)
        {
            started 		= true;
			Awake();
        }
    }

    //HELPERS ====================================================================================================
    //============================================================================================================
    public void Initialize(int pageNumber, TCBestiary bestiary)
    {
        this.bestiary   = bestiary;
        // Must run before the scale reset below. Capturing after it would record the back face at
        // width 0, and MoveLeft would then grow it to 0.
        Start();

        UpdateUI();

        //reset
        isMoving    = false;
        isRight     = true;

        pageFront.localScale    = pageFrontLocalScale;
        pageFrontShadow.localScale  = pageFrontShadowLocalScale;
        pageFrontShadow.gameObject.SetActive(false);
        // The back face starts collapsed; MoveLeft expands it to pageBackLocalScale.x.
        pageBack.localScale     = new Vector3(0, pageBack.localScale.y, pageBack.localScale.z);

        // Everything below runs once per page, so later calls keep the first page number and
        // parent.
        if(initialized)
        {
            return;
        }
        this.pageNumber     = pageNumber;
        initialized 		= true;
        // Moves the back face into the shared container, keeping its world position, and appends
        // the page and world numbers to its name as "-2-W" plus the world's number string. This is
        // skipped in edit mode and when the back face is already in the container.
        if(backPagesContainer != null && pageBack.parent != backPagesContainer && Application.isPlaying)
        {
            if(worldConfig != null)
            {
            	pageBack.gameObject.name 	+= "-"+pageNumber+"-W"+worldConfig.numberString;
            }
            pageBack.SetParent(backPagesContainer);
        }

        foreach(var a in animals)
        {
            a.Initialize(this, bestiary);
        }
    }
    //OBJECT COMPONENTS ==========================================================================================
    //============================================================================================================

    [ContextMenu("Update UI with WORLD Settings")]
    public void UpdateUI()
    {
        if(worldConfig != null)
        {
            worldNumberText.text 	= worldConfig.numberString;
            worldFlagImage.sprite 	= worldConfig.selectionFlagImage;
            worldLogoImage.sprite 	= worldConfig.selectionLogoImage;

            // Slots beyond the world's animal list get null and hide; animals beyond the slot
            // count are not shown.
            for (int i = 0; i < animals.Length; i++) 
            {
                if(i < worldConfig.animals.Length)
                {
                    animals[i].SetAnimal(worldConfig.animals[i]);
                }
                else
                {
                    animals[i].SetAnimal(null);   
                }
            }
        }
    }

    public void OnPageShow()
    {
        
    }

    public void OnPageHide()
    {
        
    }

    public void CheckVisibility(int otherPageNumber)
    {
        // Fronts within two pages of the shown page stay active: with page 5 shown, pages 3 to 7
        // are on, while 2 and 8 are off.
        if(Mathf.Abs(otherPageNumber - pageNumber) < 3)
        {
            pageFront.gameObject.SetActive(true);
        }
        else
        {
            pageFront.gameObject.SetActive(false);
        }
    }

    //HELPERS ====================================================================================================
    //============================================================================================================
    public bool MoveLeft(UnityAction<TCBestiaryPage> onComplete=null)
    {
        // Returns false and never calls onComplete when the page is already on the left or
        // mid-flip.
        if(isRight && !isMoving)
        {
            isMoving    = true;
            // Set at the start, so while the flip runs the side flag already shows the target
            // side.
            isRight     = false;
            pageFrontShadow.gameObject.SetActive(true);
            // The shadow starts 0.05 s after the front, so it trails it briefly; its width is
            // restored only by MoveRight.
            pageFrontShadow.DOScaleX(0, 0.3f).SetDelay(0.05f).SetUpdate(true);
            pageFront.DOScaleX(0, 0.3f).SetUpdate(true).OnComplete(()=>
            {
                // Starts only once the front has fully collapsed, so a full flip takes about 0.6
                // s.
                pageBack.DOScaleX(pageBackLocalScale.x, 0.3f).SetUpdate(true).OnComplete(()=>
                {
                    isMoving            = false;
                    pageFrontShadow.gameObject.SetActive(false);
                    OnPageShow();
                    if(onComplete != null)
                    {
                        onComplete.Invoke(this);
                    }
                });                
            });

            return(true);
        }

        return(false);
    }
    
    public bool MoveRight(UnityAction<TCBestiaryPage> onComplete=null)
    {
        if(!isRight && !isMoving)
        {
            isMoving    = true;
            isRight     = true;
            OnPageHide();
            pageFrontShadow.gameObject.SetActive(true);
            // Reverse order: the back collapses first, then the shadow and front grow back, with
            // the front 0.05 s behind the shadow.
            pageBack.DOScaleX(0, 0.3f).SetUpdate(true).OnComplete(()=>
            {
                pageFrontShadow.DOScaleX(pageFrontShadowLocalScale.x, 0.3f).SetUpdate(true);
                pageFront.DOScaleX(pageFrontLocalScale.x, 0.3f).SetDelay(0.05f).SetUpdate(true).OnComplete(()=>
                    {
                        isMoving            = false;
                        pageFrontShadow.gameObject.SetActive(false);
                        if(onComplete != null)
                        {
                            onComplete.Invoke(this);
                        }
                    });
            });

            return(true);
        }

        return(false);
    }
    
    //ACTIONS ====================================================================================================
    //============================================================================================================
    //
}

}
