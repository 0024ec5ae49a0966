/*
 * Drives the level-select screen: each level button loads its scene, and every frame Update totals
 * the stars earned across levels, paints star and selection images, refreshes the vial count and
 * passes the total to UpdateSeasons. UpdateSeasons shows the current season page, its lock overlay
 * and its star targets. Season unlocking with vials, the rate prompt and the privacy popup are
 * handled here too. The no-vials popup reads a shared GlobalState flag each frame, so the handlers
 * only set that flag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NewLevelControls : MonoBehaviour
{
	public UnityEngine.UI.Button levelButtonPrefab;
	public Transform grids;
	public bool SeasonIsOpen;

	public Transform seasonsText;
	public GameObject noVialsPopup;
	public GameObject privacyPopup;
	public Sprite selectedStar;
	public Sprite unselectedStar;
	public Transform vialText;

	public Transform starsText;
	public Transform starsNeedText;
	public GameObject[] Seasons;
	public GameObject prevButton;
    public GameObject ratePopup;
	public GameObject nextButton;
	public Transform lockSeasons;
	public Transform[] ratingStars;
	/// <summary>
	/// Zero-based index of the visible season; NextSeasons and PreviousSeason keep it between 0 and
	/// Seasons.Length - 1, and Update redraws the page from it.
	/// </summary>
	public int SeasonsIndex;

	/// <summary>
	/// Rating chosen in the rate popup by changeStars; -1 means none, so no rating star is
	/// highlighted.
	/// </summary>
	private int starCount = -1;
    /// <summary>
    /// Stars needed per season step: season n (zero-based) is locked below 25*n stars, and its
    /// target shows 25*(n+1), e.g. index 2 locks below 50 and shows /75.
    /// </summary>
    private int starsForOpenSeasons = 25;

	UnityEngine.UI.Button[] levelButtons;

	void Start()
	{
		// The true argument includes inactive buttons, so a button's order in the hierarchy gives
		// its level index.
		levelButtons = grids.GetComponentsInChildren<Button>(true);
		Debug.Log (levelButtons.Length);

		privacyPopup.SetActive (false);
		ratePopup.SetActive (false);
		noVialsPopup.SetActive (GlobalState.noVialsPopupIsOpen);


		// Each lambda captures its own index, so button 0 sets currentLevel to 1 and loads Level1.
		levelButtons.ForEach (delegate(Button button, int index) {

			button.onClick.AddListener(()=>{
				GameManager.GM.currentLevel = index + 1;
				SceneManager.LoadScene("Scenes/Levels/Level"+(index+1));
			});

		});
	}

	private void UpdateSeasons(int starsSum)
	{
		prevButton.GetComponent<Button> ().interactable = SeasonsIndex != 0;
		nextButton.GetComponent<Button> ().interactable = SeasonsIndex != Seasons.Length- 1;

		Seasons.ForEach (delegate(GameObject season, int index) {
			season.SetActive(SeasonsIndex == index);
		});

		// A season is locked when it needs more stars than were earned and was not bought with
		// vials, and the last season is never locked; e.g. index 1 with 20 stars gives 25 > 20, so
		// it is locked unless 1 is in SeasonIsOpen.
		bool isLockedNow = ((starsForOpenSeasons * SeasonsIndex > starsSum && SeasonsIndex != Seasons.Length- 1) && !GameManager.GM.playerStats.SeasonIsOpen.Contains (SeasonsIndex));
		lockSeasons.gameObject.SetActive(isLockedNow);

		seasonsText.GetComponent<Text> ().text = "Season " + (SeasonsIndex + 1);
		starsText.GetComponent<Text> ().text = "" + starsSum;

		starsNeedText.GetComponent<Text> ().text = "/" + (starsForOpenSeasons * (1 + SeasonsIndex));

		// The lock popup shows the stars this season requires beside the stars earned so far.
		lockSeasons.Find("LockPopup/firstText/StarText").GetComponent<Text>().text = "" + (starsForOpenSeasons * SeasonsIndex);
		lockSeasons.Find("LockPopup/secondText/StarText").GetComponent<Text>().text = "" + starsSum;
	}

	public void NextSeasons()
	{
		if (SeasonsIndex == Seasons.Length - 1) {
			return;
		}

		SeasonsIndex++;
    }

	public void PreviousSeason()
	{
		if (SeasonsIndex == 0) {
			return;
		}

		SeasonsIndex--;

	}

	public void openPrivacy() {
		privacyPopup.SetActive (true);
	}

	public void openPrivacyURL() {
		Application.OpenURL("https://cynetia.github.io/micro_clash/");
	}

	public void closePrivacy() {
		privacyPopup.SetActive (false);
	}

	public void goToMarket() {
		// Only a rating index of 4 or more, which highlights five stars, opens the store page; a
		// lower rating just closes the popup.
		if (starCount >= 4) {
			Application.OpenURL("market://details?id=com.solnoto.bact2");
		} else {
			ratePopup.SetActive (false);
		}
	}

	public void changeStars(int index) {
		starCount = index;
	}

	public void closeRatePopup() {
			ratePopup.SetActive (false);
	}

	public void unlockSeason()
	{
		// Costs 1000 vials. The Contains check keeps SeasonIsOpen free of duplicates. Without
		// enough vials, the no-vials popup is raised through its flag.
		if (GameManager.GM.playerStats.vialCount >= 1000) {
			GameManager.GM.playerStats.vialCount -= 1000;
			if (!GameManager.GM.playerStats.SeasonIsOpen.Contains (SeasonsIndex)) {
				GameManager.GM.playerStats.SeasonIsOpen.Add (SeasonsIndex);
			}
            
            GameManager.GM.SaveGame();
		} else {
			GlobalState.noVialsPopupIsOpen = true;
		}
	}

	public void CloseNoVialsPopup()
	{
		GlobalState.noVialsPopupIsOpen = false;

	}

	/// <summary>
	/// Swaps the no-vials popup for the vial popup that LevelPopups shows from the same flag.
	/// </summary>
	public void ToStore() {
		GlobalState.noVialsPopupIsOpen = false;
		GlobalState.vialPopupIsOpen = true;
	}

	void Update()
	{
		vialText.GetComponent<Text> ().text = "" + GameManager.GM.playerStats.vialCount;
		noVialsPopup.SetActive (GlobalState.noVialsPopupIsOpen);

		// Shown only on Android at the fifth game entry; seeRate is saved so the prompt does not
		// come back.
		if (GameManager.GM.playerStats.enterGame == 5 && !GameManager.GM.playerStats.seeRate && Application.platform == RuntimePlatform.Android) {
			ratePopup.SetActive (true);
			GameManager.GM.playerStats.seeRate = true;
			GameManager.GM.SaveGame();
		}

		ratingStars.ForEach (delegate(Transform star, int index) {
			Sprite currentSprite = (index <= starCount ? selectedStar : unselectedStar);
			star.GetComponent<Image>().sprite = currentSprite;
		});


		int starsSum = 0;

		// Expects playerStats.levels and GM.levels to have an entry for every button index.
		levelButtons.ForEach (delegate(Button button, int levelIndex) {
			LevelStat level = GameManager.GM.playerStats.levels[levelIndex];
			int starsCount = level.getStarsCount(GameManager.GM.levels[levelIndex]);

			starsSum += starsCount;
			Image selectionImage = button.transform.Find("SelectImage").GetComponent<Image>();
			
			selectionImage.enabled = level.passed;

			Image[] starsImage = Utilities.FindComponentsInChildrenWithTag<Image>(button.gameObject, "Star", false);
			
			starsImage.ForEach(delegate(Image image, int imageIndex){
				
				// Only passed levels light their stars, e.g. a starsCount of 2 turns images 0 and
				// 1 gold.
				bool isSelected = level.passed && imageIndex < starsCount;
				
				image.color = isSelected ?  new Color32(249, 219, 111, 255) : new Color32(255, 255, 255, 255);
				image.sprite = isSelected ? selectedStar : unselectedStar;
			});
			
		});

		UpdateSeasons(starsSum);
	}

	/// <summary>
	/// Loads by build index, not by level number.
	/// </summary>
	public void LevelToLoad(int level)
	{
		SceneManager.LoadScene(level);
	}

	public void BackToLevels()
	{
		SceneManager.LoadScene("NewSelectLevel");
	}

    

}
