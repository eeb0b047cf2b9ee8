/*
 * Fades a HUD group in while the current car has magnet time left and out otherwise, and eases a
 * fill image toward the fraction of that time still remaining.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagnetTime : MonoBehaviour
{
    private CanvasGroup m_canvasGroup;

    public Image FillImage;

	void Awake ()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
    }

	void Update ()
    {
        Car currentCar = CarSpawner.Instance.CurrentCar;

		if (currentCar == null || currentCar.MagnetTimeLeft <= 0)
        {
                m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 0f, Time.deltaTime * 5f);
        }
        else
        {
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 1f, Time.deltaTime * 5f);

            // For example, 3 of 10 seconds left gives 0.3; the fill eases toward it instead of
            // jumping.
            float timeProgress = currentCar.MagnetTimeLeft / currentCar.MagnetTime;

            FillImage.fillAmount = Mathf.Lerp(FillImage.fillAmount, timeProgress, Time.deltaTime * 5f);
        }
    }
}
