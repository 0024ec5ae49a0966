/*
 * Toggles either the music volume or the sound-effects flag in player stats when its button is
 * clicked, depending on isMusic, and every frame shows the play or mute sprite for the current
 * setting.
 */
using UnityEngine;

using UnityEngine.UI;

public class TriggerMusic : MonoBehaviour
{
    private Button myButton;
    public bool isMusic = true;
    public Sprite muteMusic;
    public Sprite playMusic;
    public Sprite muteSounds;
    public Sprite playSounds;

    // Start is called before the first frame update
    void Start()
    {
        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(TaskOnClick);
    }

    void TaskOnClick()
    {
        if (isMusic)
        {
            musicTrigger();
        }
        else
        {
            soundsTrigger();
        }
    }

  

    public void musicTrigger()
    {
        // Music is stored as a volume: any positive value counts as on, and switching it on
        // restores 0.85.
        if(GameManager.GM.playerStats.stateMusic > 0)
        {
            GameManager.GM.playerStats.stateMusic = 0;
           
        } else
        {
            GameManager.GM.playerStats.stateMusic = 0.85f;

        }
    }

    public void soundsTrigger()
    {
        GameManager.GM.playerStats.stateSounds = !GameManager.GM.playerStats.stateSounds;
    }


    void Update()
    {
        // Polled every frame so the icon also follows changes made elsewhere.
        if (isMusic)
        {
            gameObject.GetComponent<Image>().sprite = (GameManager.GM.playerStats.stateMusic > 0) ? playMusic : muteMusic;

        } else
        {
            gameObject.GetComponent<Image>().sprite = (GameManager.GM.playerStats.stateSounds) ? playSounds : muteSounds;

        }
    }
}
