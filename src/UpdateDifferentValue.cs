using UnityEngine;
using UnityEngine.UI;


public class UpdateDifferentValue : MonoBehaviour

{
   
    // Update is called once per frame
    void Update()
    {
        // Searches the hierarchy again every frame.
        transform.FindDeepChild("MoneyText").GetComponent<Text>().text = "" + GameManager.GM.playerStats.vialCount;
    }
}
