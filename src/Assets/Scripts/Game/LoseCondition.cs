/*
 * Shows the game-over menu, freezes time and resets the shared game data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoseCondition : MonoBehaviour
{
    public GameData data;
    public GameObject gameoverMenu;

    public void Lose()
    {
        gameoverMenu.SetActive(true);
        Time.timeScale = 0;
        data.Reset();
    }
}
