/*
 * Sets up a physics car from its child objects and runs it each physics step. Awake finds the
 * chassis body on the "Car_base" layer, collects the wheels and wheel joints, and reads the saved
 * engine, tire and suspension levels. UpdateCarParameters maps each level from 1 to 20 onto a
 * Min/Max range with t = (level - 1) / 19. FixedUpdate checks for falling out of the world, burns
 * fuel, counts down the magnet and detects lost motor joints, raising the static CarLose event.
 * Every enabled car listens to that event and switches its engine off.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Car : MonoBehaviour {
    public string CarName;
    [HideInInspector]

    public Rigidbody2D Rigidbody;
    public Stickman Stickman;
    public bool Air;
    /// <summary>
    /// Shared by all cars, so a loss raised by any car also calls GameEnd on every other enabled
    /// car.
    /// </summary>
    public static System.Action<Car, LoseReason> CarLose;

    public CircleCollider2D MagnetCollider;
    ParticleSystem m_magnetismPS;
    [SerializeField]
    ParticleSystem SlipPSPrefab;
    /// <summary>
    /// Stays null when no slip prefab is assigned; otherwise it is spawned at the chassis origin.
    /// </summary>
    public ParticleSystem SlipPS;

    public bool DEBUG_ForceMaxLevel;

    public enum LoseReason {
        Die,
        OutOfFuel,
        BrokenCar,
        FlewOff,

    }

    public float FuelAmount = 1.0f;
    public float FuelConsumption = 0.01f;

    public float MagnetRadius = 5.0f;

    public float MagnetTime = 10.0f;
    /// <summary>
    /// Seconds of magnet left; with the default of 1 the magnet runs for about the first second of
    /// simulated play.
    /// </summary>
    public float MagnetTimeLeft = 1.0f;




    List<Wheel> m_wheels = new List<Wheel>();
    List<WheelJoint2D> m_allWheelJoints = new List<WheelJoint2D>();
    /// <summary>
    /// Holds only the joints whose motor was on in Awake; destroyed joints are pruned, and an empty
    /// list marks the car as broken.
    /// </summary>
    List<WheelJoint2D> m_wheelJointsWithMotor = new List<WheelJoint2D>();

    /// <summary>
    /// Static, so the prefab is loaded from Resources once and shared by every car.
    /// </summary>
    static ParticleSystem m_magnetismPSPrefab = null;

    bool m_engine = true;

    /// <summary>
    /// Upgrade methods keep these in 1..20; values read from ObscuredPrefs are used as stored.
    /// </summary>
    ObscuredInt m_engineLevel = 1;
    ObscuredInt m_tiresLevel = 1;
    ObscuredInt m_suspensionLevel = 1;

    public int EngineLevel => m_engineLevel;
    public int TiresLevel => m_tiresLevel;
    public int SuspensionLevel => m_suspensionLevel;

    /// <summary>
    /// Negative when the chassis is left of the spawner's spawn point.
    /// </summary>
    public float DistanceFromStart => Rigidbody.transform.position.x - CarSpawner.Instance.SpawnPosition.transform.position.x;
    [Space(10)]
    public float MinLevelFuelConsumption = 0.011f;
    public float MaxLevelFuelConsumption = 0.002f;

    public float MinLevelMotorSpeed = -2300;
    public float MaxLevelMotorSpeed = -11000;
    public float MinLevelMotorForce = 50;
    public float MaxLevelMotorForce = 200;

    [Space(10)]
    public float MinLevelTiresFriction = 0.2f;
    public float MaxLevelTiresFriction = 0.8f;

    [Space(10)]
    public float MinLevelSuspensionHeight = -0.8f;
    public float MaxLevelSuspensionHeight = -0.6f;
    public float MinLevelDamping = 0.1f;
    public float MaxLevelDamping = 0.8f;


    public bool Engine {
        get {
            return m_engine;
        }
        set {
            // Turning the engine off also switches off each motor joint, so the wheels roll
            // freely.
            if (m_wheelJointsWithMotor != null)
                m_wheelJointsWithMotor.ForEach(x => x.useMotor = value);
            // A change resets the pitch to 1, and ProcessSound then eases it back toward the clip
            // pitch.
            if (m_engine != value)
                m_engineAudioSource.pitch = 1.0f;
            m_engine = value;
        }
    }

    private void Awake() {
        FuelAmount = 1.0f;
        m_broken = false;
        foreach (Transform t in transform) {
            // If several children are on this layer, the last one found becomes the chassis.
            if (t.gameObject.layer == LayerMask.NameToLayer("Car_base")) {
                Rigidbody = t.GetComponent<Rigidbody2D>();
            }
        }

        if (Rigidbody == null) {
            Debug.LogError("Vehicle is not correct");
            // Stops before wheels, joints, magnet and audio are set up, so none of them exist
            // afterwards.
            return;
        }

        GetComponentsInChildren(m_wheels);
        Stickman = GetComponentInChildren<Stickman>();
        Rigidbody.GetComponents(m_allWheelJoints);
        Rigidbody.GetComponents(m_wheelJointsWithMotor);
        // A joint whose motor was off at this point is never driven, even when Engine is later set
        // to true.
        m_wheelJointsWithMotor.RemoveAll(x => x.useMotor == false);
        if (SlipPSPrefab != null) {
            SlipPS = Instantiate(SlipPSPrefab, Rigidbody.transform);
            SlipPS.transform.localPosition = Vector3.zero;
        }
        CreateMagnetCollider();

        // Keys are built from CarName, so cars with the same name share their upgrades.
        m_engineLevel = ObscuredPrefs.GetInt($"{CarName}_engine", 1);
        m_tiresLevel = ObscuredPrefs.GetInt($"{CarName}_tire", 1);
        m_suspensionLevel = ObscuredPrefs.GetInt($"{CarName}_suspension", 1);

        InitAudio();
    }

    private void InitAudio() {
        m_engineAudioSource = Rigidbody.gameObject.AddComponent<AudioSource>();
        m_engineAudioSource.clip = EngineSound.GetAudioClipFromResource();
        m_engineAudioSource.playOnAwake = true;
        m_engineAudioSource.volume = 0;
        m_engineAudioSource.pitch = EngineSound.Pitch;
        m_engineAudioSource.loop = true;
        m_engineAudioSource.outputAudioMixerGroup = EngineSound.MixerGroup;
        m_engineAudioSource.Play();
    }

    private void Start() {
        // Runs after Awake has loaded the saved levels, so the physics settings match them.
        UpdateCarParameters();
    }

    private void OnEnable() {
        CarLose += GameEnd;
    }

    private void OnDisable() {
        CarLose -= GameEnd;
    }

    void GameEnd(Car c, LoseReason reason) {
        Debug.Log("Engine off");
        Engine = false;
    }

    public AudioInfo EngineSound;
    public AudioSource m_engineAudioSource;

    bool m_broken;

    void FixedUpdate() {
        // With a WorldHeight of 20, the car is lost below y = -15, and below y = -22 a drag of 100
        // slows its fall.
        if (Rigidbody.transform.position.y < 0 - GameController.Instance.Settings.WorldHeight / 2 - 5) {
            if (!GameController.Instance.GameEnded)
                CarLose?.Invoke(this, LoseReason.FlewOff);
            if (Rigidbody.transform.position.y < 0 - GameController.Instance.Settings.WorldHeight / 2 - 12)
                Rigidbody.drag = 100;
            // Returns early, so fuel and magnet stop updating once the car has fallen out of the
            // world.
            return;
        }


        if (m_broken)
            return;

        if (GameController.Instance.GameEnded)
            return;

        // Air is true when no wheel reports ground contact; ProcessSound then raises the pitch by
        // 1.
        Air = !m_wheels.Exists((Wheel w) => w.Ground == true);

        ProcessFuel();
        ProcessMagnet();

        // The count is checked before null entries are pruned, so the loss is noticed on the
        // physics step after the last motor joint is destroyed; m_broken makes it fire once.
        if (m_wheelJointsWithMotor.Count == 0) {
            Engine = false;
            m_broken = true;
            if (!GameController.Instance.GameEnded)
                CarLose?.Invoke(this, LoseReason.BrokenCar);
        } else {
            // Destroyed Unity objects compare equal to null, so this removes joints that were
            // destroyed.
            m_wheelJointsWithMotor.RemoveAll((x) => x == null);
        }
    }

    private void Update() {
        ProcessSound();
    }


    private void ProcessSound() {
        // Volume eases with unscaled time so the engine still fades out while the game is paused;
        // pitch uses scaled time.
        m_engineAudioSource.volume = Mathf.Lerp(m_engineAudioSource.volume, (Engine && !GameController.Instance.Paused) ? EngineSound.Volume : 0.0f, Time.unscaledDeltaTime * 3 );
        m_engineAudioSource.pitch = Mathf.Lerp(m_engineAudioSource.pitch, (Air) ? EngineSound.Pitch + 1 : EngineSound.Pitch, Time.deltaTime * 2);
    }

    private void ProcessMagnet() {
        if (MagnetTimeLeft > 0) {
            MagnetCollider.gameObject.SetActive(true);
            MagnetCollider.enabled = true;
            if (!m_magnetismPS.isPlaying) {
                m_magnetismPS.Play();
            }
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts down in
            // simulated seconds.
            MagnetTimeLeft -= Time.deltaTime;

        } else {
            // Clamps the countdown to 0 so the next MagnetRefuel starts from a clean value.
            MagnetTimeLeft = 0;
            MagnetCollider.enabled = false;
            if (m_magnetismPS.isPlaying) {
                m_magnetismPS.Stop();
            }
        }
    }

    private void ProcessFuel() {
        if (Engine) {
            // At level 10 the rate is about 0.00674 per second, so a full tank lasts about 148 s
            // with the engine on; at level 1 it lasts about 91 s and at level 20 about 500 s.
            FuelAmount -= Mathf.Lerp(MinLevelFuelConsumption, MaxLevelFuelConsumption, (m_engineLevel-1)/19f) * Time.fixedDeltaTime;
        }
        if (FuelAmount <= 0) {
            Engine = false;
            // The loss waits until the car is almost stopped, so an empty tank still lets it
            // coast.
            if (Rigidbody.velocity.magnitude < 1) {
                if (!GameController.Instance.GameEnded)
                    CarLose?.Invoke(this, LoseReason.OutOfFuel);
            }
        }
    }

    public void Refuel() {
        // Setting Engine back to true turns the motors on again after running out of fuel.
        FuelAmount = 1;
        Engine = true;
    }

    public void MagnetRefuel() {
        MagnetTimeLeft = MagnetTime;
    }

    public void UpgradeEngine() {
        // Caps the level at 20, so t never goes past 1.
        if (m_engineLevel < 20) {
            m_engineLevel++;
            ObscuredPrefs.SetInt($"{CarName}_engine", m_engineLevel);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"CarUpgrade:{CarName}:Engine", (int)m_engineLevel);
            UpdateCarParameters();
        }
    }
    public void UpgradeTires() {
        if (m_tiresLevel < 20) {
            m_tiresLevel++;
            ObscuredPrefs.SetInt($"{CarName}_tire", m_tiresLevel);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"CarUpgrade:{CarName}:Tire", (int)m_tiresLevel);
            UpdateCarParameters();
        }
    }
    public void UpgradeSuspension() {
        if (m_suspensionLevel < 20) {
            m_suspensionLevel++;
            ObscuredPrefs.SetInt($"{CarName}_suspension", m_suspensionLevel);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"CarUpgrade:{CarName}:Suspension", (int)m_suspensionLevel);
            UpdateCarParameters();
        }
    }

    public void UpdateCarParameters() {
        foreach (WheelJoint2D wj in m_wheelJointsWithMotor) {
            // JointMotor2D is a struct, so it is copied, changed and assigned back.
            var motor = wj.motor;
            motor.maxMotorTorque = Mathf.Lerp(MinLevelMotorForce, MaxLevelMotorForce, (m_engineLevel - 1) / 19f);
            motor.motorSpeed = Mathf.Lerp(MinLevelMotorSpeed, MaxLevelMotorSpeed, (m_engineLevel - 1) / 19f);
            wj.motor = motor;
            wj.useMotor = Engine;
        }

        foreach (WheelJoint2D wj in m_allWheelJoints) {
            // Only the anchor's y changes, from -0.8 at level 1 to -0.6 at level 20; x is kept.
            wj.anchor = new Vector2(wj.anchor.x, Mathf.Lerp(MinLevelSuspensionHeight, MaxLevelSuspensionHeight, (m_suspensionLevel - 1) / 19f));

            var susp = wj.suspension;
            susp.dampingRatio = Mathf.Lerp(MinLevelDamping, MaxLevelDamping, (m_suspensionLevel - 1) / 19f);
            wj.suspension = susp;
        }

        foreach (Wheel w in m_wheels) {
            // Writes to the wheel body's shared physics material, so any other collider using that
            // material asset also gets this friction.
            w.Rigidbody.sharedMaterial.friction = Mathf.Lerp(MinLevelTiresFriction, MaxLevelTiresFriction, (m_tiresLevel - 1) / 19f);
        }

    }

    /// <summary>
    /// Builds a trigger circle of radius MagnetRadius at the chassis origin on the
    /// "Magnet_collider" layer, with the magnet particle effect placed under it.
    /// </summary>
    void CreateMagnetCollider() {
        GameObject MagnetCollision = new GameObject("Magnet");
        MagnetCollision.transform.parent = this.Rigidbody.transform;
        MagnetCollision.transform.localPosition = Vector3.zero;
        MagnetCollision.layer = LayerMask.NameToLayer("Magnet_collider");
        MagnetCollider = MagnetCollision.AddComponent<CircleCollider2D>();
        MagnetCollider.radius = MagnetRadius;
        MagnetCollider.isTrigger = true;


        if (m_magnetismPSPrefab == null)
            m_magnetismPSPrefab = Resources.Load<ParticleSystem>("PS/MagnetismPS");
        m_magnetismPS = Instantiate(m_magnetismPSPrefab, MagnetCollision.transform);
    }

    private void SaveParameters() {
        // Only sends the current levels as analytics design events; nothing is written to prefs.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"CarUpgrade:{CarName}:Engine", (int)m_engineLevel);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"CarUpgrade:{CarName}:Tire", (int)m_tiresLevel);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"CarUpgrade:{CarName}:Suspension", (int)m_suspensionLevel);
    }
}
