/*
 * Animates the level-complete popup once StartAnimation supplies the play time in milliseconds. On
 * the first started frame it sends a level-complete analytics event and starts the star and vial
 * animations. After that, every frame fills stars and a loading bar by comparing the time with the
 * level's star thresholds. The started flag, pass time and start time are static, so
 * StartAnimation needs no instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinScreenAnimation : MonoBehaviour
{
 

    static bool animationStarted = false;
    private static float passTime;

    public float passTimeChangeToSee;

    private static DateTime startTime;
    public AnimationCurve circleFilledAnimation;
    public Transform LoadingBar;
    public Transform SecondsText;
    public Transform[] stars;
    public Transform maxText;
    public Transform minText;
    public Sprite selectedStar;
    public Sprite unselectedStar;

    public Transform vialCount;

    private bool animForStarStarted;

    private int currentLevel = 1;
    // Start is called before the first frame update
    void Start()
    {
       
        currentLevel = GameManager.GM.currentLevel;
    }

    public static void StartAnimation(float _passTime)
    {

        animationStarted = true;
        // Converts milliseconds to seconds; e.g. 25000 becomes 25.
        passTime = _passTime / 1000;
        Debug.Log("Pass Level Time = "+ passTime);
        startTime = DateTime.Now;


    }


    IEnumerator AnimateStars()
    {
        // Realtime waits stagger the three star animators by 0.2 s and keep running even when
        // timeScale is zero.
        yield return new WaitForSecondsRealtime(.2f);
        transform.Find("FirstPopup/Progress/Stars").GetComponent<Animator>().enabled = true;

        yield return new WaitForSecondsRealtime(.2f);
        transform.Find("FirstPopup/Progress/Stars2").GetComponent<Animator>().enabled = true;

        yield return new WaitForSecondsRealtime(.2f);
        transform.Find("FirstPopup/Progress/Stars3").GetComponent<Animator>().enabled = true;


    }

    IEnumerator VialCountAnimation()
    {
        Debug.Log("VialCountAnimation called");
        vialCount.GetComponent<Animator>().enabled = true;
        yield return new WaitForSecondsRealtime(1);
        vialCount.GetComponent<Animator>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // A value above 1 set in the Inspector replays the animation, read as milliseconds, and is
        // then reset.
        if (passTimeChangeToSee > 1)
        {
            StartAnimation(passTimeChangeToSee);
            passTimeChangeToSee = 0f;
        }

        if (!animationStarted)
        {
            return;
        }
        // Runs once per instance, so analytics and coroutines are not restarted every frame.
        if (!animForStarStarted)
        {
            animForStarStarted = true;
            Dictionary<string, object> levelCompleteInfo = new Dictionary<string, object>
            {
                { "seconds_played", passTime },
            };
            AnalyticsEvent.LevelComplete("level" + currentLevel, SceneManager.GetActiveScene().buildIndex, levelCompleteInfo);
            StartCoroutine(VialCountAnimation());
            StartCoroutine(AnimateStars());
        }

        // levels is zero-based while currentLevel starts at 1; thresholds are converted from
        // milliseconds.
        float star3Result = GameManager.GM.levels[currentLevel - 1].timeForStars3 / 1000f;
        float star1Result = GameManager.GM.levels[currentLevel - 1].timeForStars1 / 1000f;
        maxText.GetComponent<Text>().text = Math.Ceiling(star1Result) + " " + I18n.GetText("shortSecond") ;
        minText.GetComponent<Text>().text = Math.Ceiling(star3Result) + " " + I18n.GetText("shortSecond");
        SecondsText.GetComponent<UnityEngine.UI.Text>().text = Math.Ceiling((star1Result+star3Result)/2)+ " " + I18n.GetText("shortSecond");
        
        stars.ForEach((star, index) => {
            
            // Example: star3 at 10 s, star1 at 30 s and a time of 20 s give state 1, so stars 0
            // and 1 fill; 10 s or less fills all three, 30 s only the first, and slower times
            // none.
            var state = (1-(passTime - star3Result) / (star1Result - star3Result))*2;
            var filled = index <= state;
            star.GetComponent<UnityEngine.UI.Image>().sprite = filled ? selectedStar : unselectedStar;
        });
        var state2 = 1 - (passTime - star3Result) / (star1Result - star3Result);
        var currentTime = (float)(DateTime.Now - startTime).TotalSeconds;
        float animationTime = 1.8f;
        // The curve is sampled over 1.8 s and scaled by the same ratio without the ×2, e.g. 0.5 in
        // the 20 s case.
        float anim = circleFilledAnimation.Evaluate(currentTime / animationTime) * state2;
        LoadingBar.GetComponent<Image>().fillAmount = anim;
    }
}
