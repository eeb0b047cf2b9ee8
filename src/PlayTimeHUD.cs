/*
 * Fades the in-game HUD in while a game is running and neither paused nor ended, and fades it out
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class PlayTimeHUD : MonoBehaviour {

    private CanvasGroup m_canvasGroup;
	
	private void Awake ()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
        // The HUD starts hidden, so it fades in instead of showing at full strength on the first
        // frame.
        m_canvasGroup.alpha = 0f;
    }
	
	void Update ()
    {
        if ( GameController.Instance.GameStarted && !GameController.Instance.GameEnded && !GameController.Instance.Paused)
        {
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 1f, Time.deltaTime * 3f);
        }
        else
        {
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 0f, Time.deltaTime * 3);

        }
	}
}
