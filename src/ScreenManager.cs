/*
 * Scene navigation buttons: next and restart load the level scene named from
 * GameManager.GM.currentLevel, and ShopFromGame sets shopIsOpen so that a LevelPopups Update opens
 * the shop.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenManager : MonoBehaviour
{
    public void NextLevel()
    {
        GameManager.GM.currentLevel++;
        SceneManager.LoadScene("Scenes/Levels/Level" + GameManager.GM.currentLevel);
    }

    public void MenuScreen()
    {
        
        SceneManager.LoadScene("NewSelectLevel");
    }

	public void ShopFromGame()
	{
		SceneManager.LoadScene("NewSelectLevel");

		GameManager.GM.shopIsOpen = true;
	}

    public void RestartLevel()
    {
        SceneManager.LoadScene("Scenes/Levels/Level" + GameManager.GM.currentLevel);
    }

    public void UpdateSkill1() {
    }

}
