/*
 * Keeps a static handle to the running component, starts the title music when it starts, and
 * offers loading scene 0 or 1 and quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

    // Start is called before the first frame update
    void Start()
    {
        // Instance is set only here, so any caller that reaches it before this Start runs finds it
        // null.
        Instance = this;
        Menu();
    }

    public void StartGame()
	{
        SoundManager.Instance.PlayMusic("Day", true, 2f);
		SceneManager.LoadScene(1);
	}

    public void GoMenu()
	{
		SceneManager.LoadScene(0);
	}

    public void Menu()
    {
        SoundManager.Instance.PlayMusic("Title", false, 1.2f);
    }

    public void ExitGame()
	{
		Application.Quit();
	}
}
