using UnityEngine;

public class SaleManager : MonoBehaviour {

    public GameObject SalePopup;
	// Use this for initialization
	void Start () {
        SalePopup.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowSale() {
        SalePopup.SetActive(true);
        // Pauses game time while open; CloseSale sets it back to 1, not to any earlier value.
        Time.timeScale = 0f;
    }

    public void CloseSale() {
        SalePopup.SetActive (false);
        Time.timeScale = 1f;
    }

}
