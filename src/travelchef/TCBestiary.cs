/*
 * Drives a flip-book of bestiary pages, one per world. Start gathers the pages only once, but it
 * reverses them into sortedPages, renumbers them from 1 and returns to the first page on every
 * call. UpdateUI, OnEnable and Initialize all call Start, so each of them resets the book.
 * Enabling plays the closed pose and hides the controls, and Open plays the opening animation. Its
 * "openComplete" event either shows page 1 or flips ahead to the current world's page. Page turns
 * use the pages' MoveLeft/MoveRight tweens, and isMovingPage blocks further turns until a flip's
 * callback clears it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;


namespace com.lantavik.travelchef
{

public class TCBestiary : MonoBehaviour
{
	[Title("References")]
	public RectTransform			pagesRect;
	public CanvasGroup				controlsGroup;
	public CanvasGroup				infoGroup;
	public Button					arrowNext;
	public Button					arrowPrev;
	public Text						animalsUnlockedText;
	public TCViewAnimalModal		viewAnimalModal;

	[Title("DO NOT SET")]
	public TravelChefGameManager	gameManager;
	public Animator					animator;
	public TCBestiaryModal			bestiaryModal;

	/// <summary>
	/// Guards the one-time lookups in Start; the page ordering after them still runs on every call.
	/// </summary>
	protected bool					started;    
	public int						currentPageIdx;
	/// <summary>
	/// True while a flip is animating. GoPageNext and GoPagePrev ignore input until a flip callback
	/// sets it back to false.
	/// </summary>
	public bool						isMovingPage;


    [ListDrawerSettings(NumberOfItemsPerPage = 5, Expanded = false)]
	public TCBestiaryPage[]			pages;
	public TCBestiaryPage[]			sortedPages;

	[Title("Debug")]
	public int						debugWorldNumber;     

	int 							animalsUnlocked;
    int 							animalsTotal;     

	[Title("Settings")]
	public string					animatorCloseName			= "TCBestiaryClose";
	public string					animatorOpenName			= "TCBestiaryOpen";


//OBJECT COMPONENTS =====================================================================================================================
//=======================================================================================================================================
//



	[Title("UPDATE UI")][Button(ButtonSizes.Large), PropertyOrder(-1)]
    public void DoUpdateUI()
    {
        UpdateUI();
    }


	private void Start()
	{		
		if(!started)
		{
			gameManager = TravelChefGameManager.instance;
			animator 	= GetComponent<Animator>();
			if(pagesRect != null)
			{
				pages 		= pagesRect.gameObject.GetComponentsInChildren<TCBestiaryPage>(true);
			}

			started 	= true;
			sortedPages	= new TCBestiaryPage[pages.Length];
		}

		int c = 0;
		// Reverses hierarchy order: with children A, B, C, sortedPages becomes C, B, A, numbered
		// 1, 2, 3. A page keeps the number from its first Initialize call.
		for (int i = pages.Length-1; i >= 0; i--) 
		{
			sortedPages[c] = pages[i];
			sortedPages[c].Initialize(c+1, this);

			c++;
		}
		currentPageIdx	= 0;
		isMovingPage	= false;
		
	}

	[ContextMenu("Update UI with WORLD Settings")]
	public void UpdateUI()
	{
		Start();
		foreach(var p in pages)
		{
			p.UpdateUI();
		}
	}

	void OnEnable()
	{
		Start();
		// Update(0) applies the closed animation pose immediately, before the first frame is
		// drawn.
		animator.Play(animatorCloseName);        
		animator.Update(0);        
		controlsGroup.alpha 			= 0;
		controlsGroup.blocksRaycasts 	= false;
		infoGroup.alpha 				= 0;

		animalsTotal 					= AnimalScriptableObject.GetTotalAnimals();
		animalsUnlocked 				= AnimalScriptableObject.GetTotalUnlockedAnimals();

		animalsUnlockedText.text 		= animalsUnlocked + "/" + animalsTotal;
	}

//LOCATION COMPONENTS =====================================================================================================================
//=======================================================================================================================================
//

	public void Initialize(TCBestiaryModal bestiaryModal)
	{        
		Start();
		this.bestiaryModal	= bestiaryModal;
	}   

	public void Open()
	{
		animator.Play(animatorOpenName);
	}

	public void AnimationEvent(string eventName)
	{        
		if(eventName == "openComplete")
        {
            gameManager.audioManager.PlaySoundOneShot("bookOpen");
            sortedPages[currentPageIdx].OnPageShow();            

			WorldScriptableObject currentWorld;
			if(debugWorldNumber != 0)
			{
				// Worlds are indexed from zero, so debug world 2 reads worlds[1].
				currentWorld = gameManager.config.worlds[debugWorldNumber-1];
			}
			else
			{
				currentWorld = gameManager.config.GetCurrentWorld();
			}

			// The first world's page is already on top, so it is shown without any flipping.
			if(currentWorld.number == 1)
			{
				OnPageShow(sortedPages[currentPageIdx]);
			}
			else
			{
				StartCoroutine(GoToWorld(currentWorld));
			}
		}

		// Refreshes which page fronts are visible without turning the controls back on.
		if(eventName == "loadPage")
		{
			OnPageShow(sortedPages[currentPageIdx], false);
		}
	}

	IEnumerator GoToWorld(WorldScriptableObject currentWorld)
	{
		isMovingPage 	= true;
		// Flips number - 1 pages, stopping at the last page. For world 3 starting at index 0,
		// pages 1 and 2 are flipped, ending at index 2. The callback of page 2, the one numbered
		// one below the world, ends the sequence and enables the controls.
		for (int i = 1; i < currentWorld.number && currentPageIdx < sortedPages.Length-1; i++) 
		{
			OnPageHide(sortedPages[currentPageIdx]);

			sortedPages[currentPageIdx].MoveLeft((page)=>
			{
				if(page.pageNumber+1 == currentWorld.number)
				{
					isMovingPage 	= false;
					OnPageShow(sortedPages[currentPageIdx]);
				}
			});
			currentPageIdx++;
			OnPageShow(sortedPages[currentPageIdx], false);
			
			// A real-time wait, so successive flips start 0.2 s apart even when timeScale is 0,
			// and their animations overlap.
			yield return new WaitForSecondsRealtime(0.2f);
		}
		yield return null;
	}

	
	public void GoPageNext()
	{
		if(currentPageIdx < sortedPages.Length-1 && !isMovingPage)
		{
			isMovingPage 	= true;

			OnPageHide(sortedPages[currentPageIdx]);            

			sortedPages[currentPageIdx].MoveLeft((page)=>
			{
				isMovingPage 	= false;
				// By the time the flip completes, currentPageIdx has already been incremented
				// below, so the newly exposed page is the one shown.
				OnPageShow(sortedPages[currentPageIdx]);
			});
			currentPageIdx++;
		}
	}
	
	public void GoPagePrev()
	{
		if(currentPageIdx > 0 && !isMovingPage)
		{
			OnPageHide(pages[currentPageIdx]);

			isMovingPage 	= true;

			// Going back flips the previous page over to the right again. That page becomes
			// current and is shown when its flip ends.
			sortedPages[currentPageIdx-1].MoveRight((page)=>
			{
				isMovingPage 	= false;
				OnPageShow(page);
			});
			currentPageIdx--;
		}
	}

	void OnPageHide(TCBestiaryPage page)
	{
        gameManager.audioManager.PlaySoundOneShot("pageTurn");
		controlsGroup.blocksRaycasts 	= false;
		// SetUpdate(true) runs the fade on unscaled time, like the other tweens here, so it still
		// plays while the game is paused.
		controlsGroup.DOFade(0, 0.1f).SetUpdate(true);
	}

	void OnPageShow(TCBestiaryPage page, bool interactive=true)
	{        
		if(interactive)
		{
			arrowNext.gameObject.SetActive(currentPageIdx < sortedPages.Length-1);
        	arrowPrev.gameObject.SetActive(currentPageIdx > 0);

            controlsGroup.DOFade(1, 0.25f).SetUpdate(true);
            controlsGroup.blocksRaycasts 	= true;

            // Avoids restarting the fade when the info group is already fully visible.
            if(infoGroup.alpha < 1)
            {                
                infoGroup.DOFade(1, 0.25f).SetUpdate(true);                
            }
		}

		foreach(var p in pages)
		{
			// Only pages within two numbers of the shown one keep their front active.
			p.CheckVisibility(page.pageNumber);
		}
	}

//HELPERS =====================================================================================================================
//=======================================================================================================================================
//

}
}
