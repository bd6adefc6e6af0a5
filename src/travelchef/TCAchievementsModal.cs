/*
 * Builds the achievements list as a row of pages, each holding up to four achievement cards. Start
 * takes the game manager singleton and destroys any cards and pages already under this object.
 * Initialize does nothing until Start has run. After that it logs an analytics event with the
 * unseen-achievement count, zeroes that count and the notification queue, then fills pages from
 * the sorted achievement list and writes the completed/total counter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.lantavik.gamemgmt;
using Firebase.Analytics;

namespace com.lantavik.travelchef
{
public class TCAchievementsModal : MonoBehaviour
{
	[Header("REFERENCES ----------------------")]
	public GameObject				contentPagePrefab;
	public GameObject				visualAchievementPrefab;
	public Transform				contentPageParent;
	public Text						unlockedAchievementsText;

	[Header("DO NOT SET ----------------------")]
	public TravelChefGameManager	gameManager;

    /// <summary>
    /// Cards per page: a new page is created each time the running card count is a multiple of this
    /// value.
    /// </summary>
    int achievementsPerPage = 4;

    // COMPONENTS ----------------------------------------------------------
    // ---------------------------------------------------------------------

    private void Start()
    {
        gameManager = TravelChefGameManager.instance;

        DoReset();
    }

    // METHODS -------------------------------------------------------------
    // ---------------------------------------------------------------------

    public void Initialize()
    {
        if (gameManager == null) return;

        Parameter[] parameters =
        {
            new Parameter("newAchievements", gameManager.GetPlayerPrefs().playerNewAchievements),
            new Parameter("currentScene", gameManager.loaderManager.currentSceneName)
        };
        FirebaseAnalytics.LogEvent("achievements_modal_open", parameters);

        // Zeroing comes after the event is logged, so the event still carries the count from
        // before the modal opened.
        gameManager.GetPlayerPrefs().playerNewAchievements = 0;
        gameManager.notificationsManager.achievementsQueue.Clear();

        SetAchievements();
    }

    public void DoReset()
    {
        // Includes inactive children. Destroy takes effect at the end of the frame, so removed
        // cards are still found by lookups made later in the same frame.
        VisualAchievement[] achievements = GetComponentsInChildren<VisualAchievement>(true);

        if (achievements.Length > 0)
        {
            foreach (var a in achievements)
            {
                Destroy(a.gameObject);
            }
        }

        VerticalLayoutGroup[] pages = GetComponentsInChildren<VerticalLayoutGroup>(true);

        if (pages.Length > 0)
        {
            foreach (var p in pages)
            {
                Destroy(p.gameObject);
            }
        }
    }

    void SetAchievements()
    {
        AchievementItem[] items = gameManager.achievementsManager.GetAchievementsSorted();

        int count = 0;
        int pageCount = 0;
        GameObject page = null;

        foreach (var i in items)
        {
            // With 10 achievements, pages start at counts 0, 4 and 8, giving pageCount 3 with
            // four, four and two cards.
            if (count % achievementsPerPage == 0)
            {
                page = Instantiate(contentPagePrefab, new Vector3(contentPageParent.position.x, contentPageParent.position.y, 0), Quaternion.identity);
                // Passing false for worldPositionStays lets the parent's layout place the page
                // instead of keeping the spawn position.
                page.transform.SetParent(contentPageParent, false);
                pageCount++;
            }
            GameObject achievement = Instantiate(visualAchievementPrefab, new Vector3(page.transform.position.x, page.transform.position.y, 0), Quaternion.identity);
            achievement.GetComponent<VisualAchievement>().SetAchievementItem(i);
            achievement.transform.SetParent(page.transform, false);

            count++;

        }

        RectTransform pageRt = contentPageParent.GetComponent<RectTransform>();
        // anchorMax.x is measured in parent widths, so 3 pages put the right edge three parent
        // widths from the parent's left edge, widening the strip to fit every page.
        pageRt.anchorMax = new Vector2(pageCount, 1);

        int totalEnabled = gameManager.achievementsManager.GetTotalEnabledAchievements(false);
        int totalEnabledCompleted = gameManager.achievementsManager.GetTotalEnabledAchievements(true);
        // Shows completed over total, for example 7 of 20 as "7/20".
        unlockedAchievementsText.text = totalEnabledCompleted.ToString() + "/" + totalEnabled.ToString();
    }

    

}

}
