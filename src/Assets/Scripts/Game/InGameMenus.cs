/*
 * Handles the pause, options, quit and restart menu, toggled with Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameMenus : MonoBehaviour
{
    public bool GameIsPaused;
    public GameData data;
    public GameObject pauseMenu;
    public GameObject gameoverMenu;
    public GameObject optionsMenu;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(GameIsPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Options()
    {
        optionsMenu.SetActive(true);
        pauseMenu.SetActive(false);
    }

    public void BackFromOptions()
    {
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(true);
    }

    public void Resume()
    {
        pauseMenu.SetActive(false);
        optionsMenu.SetActive(false);
        // Setting `Time.timeScale` to 0 stops scaled-time updates and waits; real-time waits, like
        // the phase countdowns, keep running.
        Time.timeScale = 1;
        GameIsPaused = false;
    }

    public void Pause()
    {
        pauseMenu.SetActive(true);
        Time.timeScale = 0;
        GameIsPaused = true;
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// `Resume` comes first because `timeScale` is global and survives a scene reload. The data
    /// asset is reset because its runtime values persist too.
    /// </summary>
    public void Restart()
    {
        Resume();
        data.Reset();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
