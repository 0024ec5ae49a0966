/*
 * Animates the displayed vial count toward the player's current total over one second whenever it
 * changes, rounding the interpolated value to a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

public class VialAnimation : MonoBehaviour
{
    private Text text;

    private float lastVialCount = -1;
    private float animationFrom = -1;
    private System.DateTime animationStartTime;
    private float animationLengthInSecond = 1;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
 
    void Update()
    {
        // -1 marks the first frame, so the text snaps to the current total without animating;
        // before any change animationStartTime is the default date, so progress is already 1.
        if(lastVialCount == -1)
        {
            lastVialCount = GameManager.GM.playerStats.vialCount;
            animationFrom = GameManager.GM.playerStats.vialCount;
            return;
        }
        if (lastVialCount != GameManager.GM.playerStats.vialCount)
        {
            animationFrom = lastVialCount;
            lastVialCount = GameManager.GM.playerStats.vialCount;
            animationStartTime = System.DateTime.Now;
        }
        float animationProgress = Mathf.Min(1, (float)(System.DateTime.Now - animationStartTime).TotalSeconds / animationLengthInSecond);
        text.text = "" + Mathf.Round(animationFrom + (GameManager.GM.playerStats.vialCount - animationFrom) * animationProgress);
    }
}
