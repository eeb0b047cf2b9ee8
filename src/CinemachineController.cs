/*
 * Drives a Cinemachine virtual camera that follows whichever car the spawner reports through
 * OnCarSpawn. Each frame it recenters a confining polygon on the camera's x position. It also
 * eases the framing transposer's screen position toward play values once the game starts, and
 * toward idle values before that. Camera distance shrinks as the car speeds up, except after the
 * game has ended.
 */
using UnityEngine;
using Cinemachine;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public class CinemachineController : MonoBehaviour {
    CinemachineVirtualCamera m_cmCam;
    CinemachineFramingTransposer m_transposer;

    public Transform PlayerLastPosition;

    /// <summary>
    /// Its points are built in Start as a rectangle 200 units wide and WorldHeight tall, centred on
    /// the polygon's own transform.
    /// </summary>
    public PolygonCollider2D CMBorder;
    public void Awake() {
        m_cmCam = GetComponent<CinemachineVirtualCamera>();
        m_transposer = m_cmCam.GetCinemachineComponent<CinemachineFramingTransposer>();
    }

    /// <summary>
    /// Subscriptions are made here and removed in OnDestroy.
    /// </summary>
    public void Start() {
        CarSpawner.OnCarSpawn += OnCarSpawn;
        Car.CarLose += CarLose;
        RoadDrawer.OnBeginDraw += OnBeginDraw;

        Vector2[] points = new Vector2[4];
        points[0] = new Vector2(-100.0f, -GameController.Instance.Settings.WorldHeight / 2);
        points[1] = new Vector2(-100.0f, GameController.Instance.Settings.WorldHeight / 2);
        points[2] = new Vector2(100.0f, GameController.Instance.Settings.WorldHeight / 2);
        points[3] = new Vector2(100.0f, -GameController.Instance.Settings.WorldHeight / 2);

        CMBorder.points = points;
    }

    public void OnDestroy() {
        CarSpawner.OnCarSpawn -= OnCarSpawn;
        Car.CarLose -= CarLose;
        RoadDrawer.OnBeginDraw -= OnBeginDraw;
    }

    private void OnBeginDraw(Road road) {
    }

    private void CarLose(Car car, Car.LoseReason loseReason) {
    }

    public void Update() {
        // Moving the border with the camera keeps the horizontal limits from ever being reached,
        // so only the top and bottom edges constrain the view.
        CMBorder.transform.position = new Vector3(Camera.main.transform.position.x, 0,0);
        if (GameController.Instance.GameStarted) {
            // Lerp with a per-frame factor is an exponential ease, so the value approaches its
            // target without a fixed end time.
            m_transposer.m_ScreenX = Mathf.Lerp(m_transposer.m_ScreenX, 0.185f, Time.deltaTime / 2);
            m_transposer.m_ScreenY = Mathf.Lerp(m_transposer.m_ScreenY, 0.5f, Time.deltaTime);
            m_transposer.m_DeadZoneHeight = 0.401f;
        } else {
            m_transposer.m_ScreenX = Mathf.Lerp(m_transposer.m_ScreenX, 0.5f, Time.deltaTime);
            m_transposer.m_ScreenY = Mathf.Lerp(m_transposer.m_ScreenY, 0.7f, Time.deltaTime);
            m_transposer.m_DeadZoneHeight = 0.1f;
        }

        var car = CarSpawner.Instance.CurrentCar;
        if (car != null && !GameController.Instance.GameEnded)
            m_transposer.m_CameraDistance = Mathf.Lerp(30, 20, car.Rigidbody.velocity.magnitude / 50);
        else
            m_transposer.m_CameraDistance = 30;

    }

    void OnCarSpawn(Car c) {
        m_cmCam.Follow = c.Rigidbody.transform;
    }
}
