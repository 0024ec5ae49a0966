/*
 * Opens and closes the level screen's gift, vial and shop popups; the gift and shop popups freeze
 * game time through Time.timeScale while open.
 */
using UnityEngine;

public class LevelPopups : MonoBehaviour
{    
	public GameObject popup;
	public GameObject vialPopup;

	public GameObject ShopPopup;

	void Start ()
	{
		popup.SetActive (false);
		vialPopup.SetActive (GlobalState.vialPopupIsOpen);
		ShopPopup.SetActive (false);
    }

    public void GiftIsOpen() {
		popup.SetActive (true);
		Time.timeScale = 0f;
	}

    public void GiftIsClose() {
		popup.SetActive (false);
		Time.timeScale = 1f;
	}

	public void VialIsOpen() {
		GlobalState.vialPopupIsOpen = true;
	}

	public void VialIsClose() {
		GlobalState.vialPopupIsOpen = false;
	}

	/// <summary>
	/// The vial popup mirrors the shared GlobalState flag every frame, so VialIsOpen and
	/// VialIsClose only need to set the flag.
	/// </summary>
	void Update() {
		vialPopup.SetActive (GlobalState.vialPopupIsOpen);

		// A shop request flagged by another scene opens the shop once, then the flag is cleared.
		if (GameManager.GM.shopIsOpen) {
			ShopPopup.SetActive (true);
			Time.timeScale = 0f;
			GameManager.GM.shopIsOpen = false;
		}
	}

	public void ShopIsOpen() {
		ShopPopup.SetActive (true);
		Time.timeScale = 0f;
	}

	public void ShopIsClose() {
		ShopPopup.SetActive (false);
		Time.timeScale = 1f;
	}

}
