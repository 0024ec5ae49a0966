/*
 * Opens a pause popup on Escape or when the app is backgrounded. Every frame it sets
 * Time.timeScale from the shared CurrentLevelManagerScript.isPause flag, so whatever clears that
 * flag also resumes time.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour {

	[SerializeField] public GameObject PausePopup;
	private bool isPause;

	// Use this for initialization
	void Start () {
		PausePopup.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            showPause();
        }

        Time.timeScale = CurrentLevelManagerScript.isPause == true ? 0 : 1;
	}

	public void showPause() {
        PausePopup.SetActive (true);
		CurrentLevelManagerScript.isPause = true;
	}

	public void ResumeGame() {
        PausePopup.SetActive (false);
		CurrentLevelManagerScript.isPause = false;
	}

	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			showPause ();
		}
	}
}
