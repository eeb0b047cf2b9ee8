/*
 * Ties pausing to the menu: Open and Close set both the game's pause flag and whether the menu is
 * active.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	public void Open()
    {
        GameController.Instance.Paused = true;
        gameObject.SetActive(true);
    }
    public void Close()
    {
        GameController.Instance.Paused = false;
        gameObject.SetActive(false);
    }

    public void RestartButtonClick()
    {
        if ( GameController.Instance.GameStarted )
        {
            GameController.Instance.EndGame();
        }

        // Close runs whether or not a game was ended, so the game is always unpaused.
        Close();
    }
}
