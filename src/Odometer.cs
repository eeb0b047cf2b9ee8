/*
 * Shows the current car's distance from the start in whole meters. It keeps the last value once
 * the game ends and shows 0m while there is no car.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Odometer : MonoBehaviour {

    private Text m_text;

	private void Awake () {
        m_text = GetComponent<Text>();	
	}

	private void Update ()
    {
        if (CarSpawner.Instance.CurrentCar != null)
        {
            if (GameController.Instance.GameEnded)
            {
                return;
            }

            float distance = CarSpawner.Instance.CurrentCar.DistanceFromStart;

            // Negative distances are shown as 0m, not with a minus sign.
            if ( distance < 0f )
            {
                distance = 0f;
            }

            m_text.text = string.Format("{0:0}m",distance);
        }
        else
        if(m_text.text != "0m")
        {
            m_text.text = "0m";
        }
	}
}
