/*
 * Shows the current car's speed in whole km/h once the game has started, and 0km/h otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Speedometer : MonoBehaviour
{

    private Text m_text;

    private void Awake()
    {
        m_text = GetComponent<Text>();
    }

    private void Update()
    {
        if (CarSpawner.Instance.CurrentCar != null && GameController.Instance.GameStarted )
        {
            // Speed in units per second times 3.6 gives km/h, taking one unit as one meter: 10
            // units/s shows as 36km/h.
            float magnitude = CarSpawner.Instance.CurrentCar.Rigidbody.velocity.magnitude * 3.6f;
            
            m_text.text = string.Format("{0:0}km/h", magnitude);
        }
        else
        if (m_text.text != "0km/h")
        {
            m_text.text = "0km/h";
        }
    }
}
