/*
 * Lets the player pick pre-level boosts that cost 100 vials each. Clicking an effect toggles it in
 * selectedEffected and shows that effect's localized description. Update marks the selected
 * effects and shows a not-enough-money message while their total cost exceeds the vial count.
 * StartLevel charges the total and writes each chosen boost into static CurrentLevelManagerScript
 * fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PreLevelPopup : MonoBehaviour {

	public Transform descriptionText;

	public Transform[] effects;
	/// <summary>
	/// Matched by index to effects; Start replaces these keys with their localized texts.
	/// </summary>
	string[] effectsDescriptions = {"increaseVirusSpeed", "oddsEffect", "increaseVirusWeight"}; 
	public HashSet<Transform> selectedEffected = new HashSet<Transform>();

	// Use this for initialization
    void Start () {
		effectsDescriptions = new string[]{I18n.GetText ("increaseVirusSpeed"), I18n.GetText ("oddsEffect"), I18n.GetText ("increaseVirusWeight")};
		descriptionText.GetComponent<Text> ().text = I18n.GetText ("selectToViewDetails");
		
		effects.ForEach (delegate(Transform effect, int index) {
			effect.Find("Button").GetComponent<Button>().onClick.AddListener(()=>{
				ToggleEffect(effect, index);
			});
		});
	}

	public void StartLevel() {
		// E.g. two selected effects cost 200 vials; with too few vials nothing is applied or
		// charged.
		int curPrice = selectedEffected.Count * 100;

		if (GameManager.GM.playerStats.vialCount >= curPrice) {

			// Array positions matter: effects[0] sets speed, effects[2] sets mass and effects[1]
			// sets the handicap seconds.
			if(selectedEffected.Contains(effects[0])) {
				
				CurrentLevelManagerScript.effectSpeed = 1.6f;
			}
			if(selectedEffected.Contains(effects[2])) {
				
				CurrentLevelManagerScript.effectMass = 1.4f;
			}
			if (selectedEffected.Contains (effects [1])) {
				
				Debug.Log ("HERE !!!! effectHandicapSecond ");
				CurrentLevelManagerScript.effectHandicapSecond = 6.0f;

			}
				
			GameManager.GM.playerStats.vialCount -= curPrice;
		}
	}

	void ToggleEffect(Transform effectTransform, int index) {
		if (selectedEffected.Contains (effectTransform)) {
			selectedEffected.Remove(effectTransform);
		} else {
			selectedEffected.Add (effectTransform);
		}

		descriptionText.GetComponent<Text> ().text = effectsDescriptions [index];
	}

	// Update is called once per frame
	void Update() {
		effects.ForEach (delegate(Transform effect, int index) {
			effect.Find("Button/Image").gameObject.SetActive(selectedEffected.Contains(effect));
		});

		if (selectedEffected.Count * 100 > GameManager.GM.playerStats.vialCount) {
			descriptionText.GetComponent<Text> ().text = I18n.GetText ("notHaveMoneyText");
		} else if (descriptionText.GetComponent<Text>().text == I18n.GetText ("notHaveMoneyText")) {
			descriptionText.GetComponent<Text> ().text = I18n.GetText ("effectChooseText");
		}
	}

}
