using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GoogleMobileAds.Api;


/// <summary>
/// Binds its Button to the rewarded ad and enables it only while a video is loaded.
/// </summary>
public class GoogleAdmobRewardButtonHelper : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => GoogleAdmob.AdmobInstance.WatchAd());
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame so the button follows the load state without event wiring.
        GetComponent<Button>().interactable = RewardBasedVideoAd.Instance.IsLoaded();
    }
}
