using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the state of the run and the coins. A run starts when a road is begun and ends when the
/// car loses; EndGame resets it for a new car.
/// </summary>
public class GameController : MonoBehaviourSingleton<GameController> {
    public GameSettings Settings;

    public bool GameStarted;
    public bool GameEnded;

    /// <summary>Gets the difference of each change of Coins.</summary>
    public static UnityAction<int> OnCoinsAmountChanged = null;
    public static UnityAction OnGameReset = null;

    bool m_paused;
    ObscuredInt m_coins;

    /// <summary>
    /// Pausing stops time, so FixedUpdate stops and scaled deltaTime is 0 until unpaused.
    /// </summary>
    public bool Paused {
        get {
            return m_paused;
        }
        set {
            m_paused = value;
            Time.timeScale = value ? 0 : 1;
        }
    }

    public int Coins {
        get {
            return m_coins;
        }
        set {
            int dif = value - m_coins;
            m_coins = value;
            OnCoinsAmountChanged?.Invoke(dif);
        }
    }

    private void Awake() {
        m_coins = ObscuredPrefs.GetInt("Coins", 0);
    }

    private void OnEnable() {
        RoadDrawer.OnBeginDraw += OnBeginDraw;
        Car.CarLose += OnCarLose;
    }

    private void OnDisable() {
        RoadDrawer.OnBeginDraw -= OnBeginDraw;
        Car.CarLose -= OnCarLose;
    }

    void OnBeginDraw(Road road) {
        GameStarted = true;
    }

    void OnCarLose(Car car, Car.LoseReason reason) {
        GameEnded = true;
    }

    public void SaveGame() {
        ObscuredPrefs.SetInt("Coins", m_coins);
    }

    public void EndGame() {
        GameStarted = false;
        GameEnded = false;
        OnGameReset?.Invoke();
    }
}
