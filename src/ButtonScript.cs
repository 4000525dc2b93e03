using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    /// <summary>
    /// Scene names are matched by string, so "StartGame" must match a scene added to the build
    /// settings.
    /// </summary>
    public void ReloadLevel()
    {
        SceneManager.LoadScene("StartGame");
    }

    public void ExitGame()
    {
        // Quit has no effect inside the editor; it only closes a built player.
        Application.Quit();
    }
}
