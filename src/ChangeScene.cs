/*
 * Loads scenes by name through SceneManager, either the configured default or one the caller
 * passes, and quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour
{
    public string DefaltTargScene = "";
    public void ToChangeDefalt()
    {
        SceneManager.LoadScene(DefaltTargScene);
    }

    public void ToChange(string TargScene)
    {
        SceneManager.LoadScene(TargScene);
    }

    public void ExitGame()
    {
        print("Quit!");
        Application.Quit();
    }
}
