using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void NewGame()
    {
       
        // The scene names must match scenes that are in the build settings.
        SceneManager.LoadScene("NewSelectLevel");
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void Features()
    {

        SceneManager.LoadScene("Features");
    }


}
