/*
 * Keeps exactly one car in the scene, spawned from CarPrefab at SpawnPosition, and announces each
 * new car through OnCarSpawn. At start and after every game reset, the new car's engine is off
 * until RoadDrawer begins drawing a road.
 */
using UnityEngine;
using UnityEngine.Events;

public class CarSpawner : MonoBehaviourSingleton<CarSpawner> {
    public Car CarPrefab;
    public Transform SpawnPosition;

    Car m_currentCar;
    public Car CurrentCar => m_currentCar;

    public static UnityAction<Car> OnCarSpawn = null;
    public static UnityAction OnCarDestroy = null;

    public void Awake() {
        // Subscribed in Awake and removed in OnDestroy, so resets and draw starts reach this
        // spawner only while it exists.
        GameController.OnGameReset += OnGameReset;
        RoadDrawer.OnBeginDraw += OnBeginDraw;
    }

    public void OnDestroy() {
        GameController.OnGameReset -= OnGameReset;
        RoadDrawer.OnBeginDraw -= OnBeginDraw;
    }

    public void Start() {
        SpawnCar();
        m_currentCar.Engine = false;

    }

    void OnBeginDraw(Road r) {
        if (m_currentCar != null) {
            m_currentCar.Engine = true;
        }
    }

    public void SpawnCar(Vector2 pos) {
        // Destroys the previous car first; Destroy finishes at the end of the frame, but the
        // reference is cleared immediately.
        DestroyCurrentCar();
        Car c = Instantiate(CarPrefab);
        c.transform.position = pos;
        c.transform.rotation = Quaternion.identity;
        m_currentCar = c;
        // Listeners such as the camera get the new car right after it is positioned.
        OnCarSpawn?.Invoke(c);
    }

    public void SpawnCar() {
        SpawnCar(SpawnPosition.position);
    }

    public void OnGameReset() {
        // SpawnCar already destroys the current car, so this call has nothing left to do.
        DestroyCurrentCar();
        SpawnCar();
        m_currentCar.Engine = false;
    }

    public void DestroyCurrentCar() {
        if (m_currentCar != null) {
            Destroy(m_currentCar.gameObject);
            m_currentCar = null;
        }
    }


}
