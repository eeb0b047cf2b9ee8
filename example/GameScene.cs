// The engine's part, for the example and the tests: builds the scene the game would load from the
// game's own classes, wired as their fields say (built inactive, filled in, then activated), and
// plays it from typed commands. Values that a scene would hold are chosen here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Cinemachine;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class GameScene {
    public const string Commands = "frames N | press X Y | drag X Y | release | click NAME | slide NAME VALUE | move X Y VX VY | show";

    public readonly Camera MainCamera;
    public readonly CinemachineVirtualCamera VirtualCamera;
    public readonly GameController Game;
    public readonly SoundController Sound;
    public readonly CarSpawner Spawner;
    public readonly MagnetTime Magnet;
    public readonly CanvasGroup PlayTimeGroup;
    public readonly PauseMenu Menu;
    public readonly Renderer SunFlare;
    public readonly FitScreen Hills;
    public readonly Dictionary<string, Text> Texts = new Dictionary<string, Text>();
    public readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
    public readonly Dictionary<string, Slider> Sliders = new Dictionary<string, Slider>();

    readonly List<GameObject> m_roots = new List<GameObject>();
    readonly GameObject m_prefabs = new GameObject("Prefabs");
    bool m_sunFlareVisible;

    public GameScene() {
        m_prefabs.SetActive(false);

        MainCamera = Make<Camera>("Main Camera");
        MainCamera.gameObject.tag = "MainCamera";
        MainCamera.transform.position = new Vector3(0, 0, -30);
        VirtualCamera = Make<CinemachineVirtualCamera>("CM Virtual Camera");
        VirtualCamera.gameObject.AddComponent<CinemachineController>().CMBorder = Make<PolygonCollider2D>("CM Border");

        Game = Make<GameController>("Game Controller");
        Game.Settings = ScriptableObject.CreateInstance<GameSettings>();
        Game.Settings.WorldHeight = 40;
        Sound = Make<SoundController>("Sound Controller");
        Sound.Mixer = Resources.Load<AudioMixer>("Audio/Mixer");
        Make<RoadDrawer>("Road Drawer");

        Spawner = Make<CarSpawner>("Car Spawner");
        Spawner.SpawnPosition = Make<Transform>("Spawn Point", Spawner.transform);
        Spawner.SpawnPosition.position = new Vector3(0, 2, 0);
        Spawner.CarPrefab = Make<Car>("Jeep", m_prefabs.transform);
        Spawner.CarPrefab.CarName = "Jeep";
        Spawner.CarPrefab.EngineSound = new AudioInfo { Path = "Audio/Engine", Volume = 0.5f };
        typeof(Car).GetField("SlipPSPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(Spawner.CarPrefab, Make<ParticleSystem>("Slip Dust", m_prefabs.transform));
        var chassis = Make<Rigidbody2D>("Chassis", Spawner.CarPrefab.transform);
        chassis.gameObject.layer = LayerMask.NameToLayer("Car_base");
        var tires = new PhysicsMaterial2D();
        foreach (float x in new[] { -1.2f, 1.2f }) {
            var joint = chassis.gameObject.AddComponent<WheelJoint2D>();
            joint.useMotor = true;
            joint.anchor = new Vector2(x, -0.8f);
            var wheel = Make<Wheel>("Wheel", Spawner.CarPrefab.transform);
            wheel.transform.localPosition = new Vector3(x, -0.8f, 0);
            wheel.ParticlesOnSlip = true;
            wheel.gameObject.AddComponent<Rigidbody2D>().sharedMaterial = tires;
            wheel.gameObject.AddComponent<CircleCollider2D>();
        }
        Make<Stickman>("Stickman", Spawner.CarPrefab.transform);

        var canvas = Make<Transform>("Canvas");
        PlayTimeGroup = Make<CanvasGroup>("Play Time HUD", canvas);
        PlayTimeGroup.gameObject.AddComponent<PlayTimeHUD>();
        MakeText("Odometer", PlayTimeGroup.transform).gameObject.AddComponent<Odometer>();
        MakeText("Speedometer", PlayTimeGroup.transform).gameObject.AddComponent<Speedometer>();
        Magnet = Make<CanvasGroup>("Magnet Time", canvas).gameObject.AddComponent<MagnetTime>();
        Magnet.FillImage = Make<Image>("Magnet Fill", Magnet.transform);

        var upgrades = Make<NameAndUpgradesUI>("Name And Upgrades", canvas);
        upgrades.Name = MakeText("Name", upgrades.transform);
        upgrades.EngineLevel = MakeText("Engine Level", upgrades.transform);
        upgrades.EngineUpgradePrice = MakeText("Engine Price", upgrades.transform);
        upgrades.EngineUpgradeButton = MakeButton("Engine", upgrades.transform);
        upgrades.SuspensionLevel = MakeText("Suspension Level", upgrades.transform);
        upgrades.SuspensionUpgradePrice = MakeText("Suspension Price", upgrades.transform);
        upgrades.SuspensionUpgradeButton = MakeButton("Suspension", upgrades.transform);
        upgrades.TireLevel = MakeText("Tire Level", upgrades.transform);
        upgrades.TireUpgradePrice = MakeText("Tire Price", upgrades.transform);
        upgrades.TireUpgradeButton = MakeButton("Tire", upgrades.transform);

        var pause = MakeButton("Pause", canvas);
        Menu = Make<PauseMenu>("Pause Menu", canvas);
        Menu.gameObject.SetActive(false);
        pause.onClick.AddListener(Menu.Open);
        MakeButton("Resume", Menu.transform).onClick.AddListener(Menu.Close);
        MakeButton("Restart", Menu.transform).onClick.AddListener(Menu.RestartButtonClick);
        MakeSlider("Music", canvas).gameObject.AddComponent<MusicVolumeSlider>();
        MakeSlider("SFX", canvas).gameObject.AddComponent<SFXVolumeSlider>();

        var sky = Make<MeshRenderer>("Background Gradient");
        sky.gameObject.tag = "Background Gradient";
        sky.sharedMaterial = Resources.Load<Material>("Materials/Background Gradient");
        sky.gameObject.AddComponent<BackgroundGradient>();
        var sun = Make<Transform>("Sun");
        sun.gameObject.tag = "Sun";
        Make<MeshRenderer>("Sun Glow", sun).sharedMaterial = Resources.Load<Material>("Materials/Sun Glow");
        SunFlare = Make<MeshRenderer>("Sun Flare", sun);
        SunFlare.sharedMaterial = Resources.Load<Material>("Materials/Sun Flare");
        SunFlare.transform.localScale = new Vector3(4, 4, 1);
        SunFlare.gameObject.AddComponent<AutorotateObject>().Velocity = new Vector3(0, 0, 20);
        Make<Light>("Sun Light", sun);
        foreach (Transform part in sun)
            part.gameObject.tag = part.gameObject.name;
        Hills = Make<FitScreen>("Hills");
        Hills.Renderer = Make<MeshRenderer>("Hill", Hills.transform);
        Hills.Renderer.transform.position = new Vector3(-40, -15, 10);
        Hills.Renderer.transform.localScale = new Vector3(20, 10, 1);

        m_roots.ForEach(root => root.SetActive(true));

        var day = ScriptableObject.CreateInstance<ColorScheme>();
        day.SunPosition = new Vector3(15, 10, 0);
        day.BGBottom = new Color(0.9f, 0.8f, 0.6f);
        day.BGMiddle = new Color(0.6f, 0.8f, 1f);
        day.BGTop = new Color(0.2f, 0.4f, 0.9f);
        day.SunGlowColorStart = new Color(1f, 0.9f, 0.5f);
        day.SunGlowColorEnd = new Color(1f, 0.9f, 0.5f, 0f);
        day.SetScheme();
    }

    // A root is built inactive and activated once the scene is filled in; a child takes its parent's state.
    T Make<T>(string name, Transform parent = null) where T : Component {
        var go = new GameObject(name);
        if (parent == null) {
            go.SetActive(false);
            m_roots.Add(go);
        } else {
            go.transform.SetParent(parent, false);
        }
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    Text MakeText(string name, Transform parent) => Texts[name] = Make<Text>(name, parent);
    Button MakeButton(string name, Transform parent) => Buttons[name] = Make<Button>(name, parent);
    Slider MakeSlider(string name, Transform parent) => Sliders[name] = Make<Slider>(name, parent);

    public void Frames(int count) {
        for (int i = 0; i < count; i++) {
            Engine.RunFrame();
            SendVisibility();
        }
    }

    // The renderer's part: the sun flare hears when it comes into or leaves the main camera's view.
    void SendVisibility() {
        var corners = new Vector3[4];
        var cam = Camera.main.transform.position;
        Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), SunFlare.transform.position.z - cam.z, Camera.MonoOrStereoscopicEye.Mono, corners);
        var b = SunFlare.bounds;
        bool visible = b.max.x > cam.x + corners[0].x && b.min.x < cam.x + corners[3].x && b.max.y > cam.y + corners[0].y && b.min.y < cam.y + corners[1].y;
        if (visible != m_sunFlareVisible)
            SunFlare.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible");
        m_sunFlareVisible = visible;
    }

    /// <summary>A user's click: only an interactable button on screen answers it.</summary>
    public bool Click(string name) {
        var button = Buttons[name];
        if (!button.interactable || !button.gameObject.activeInHierarchy)
            return false;
        button.onClick.Invoke();
        return true;
    }

    /// <summary>Runs one command line and gives what it prints.</summary>
    public string Run(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        bool Numbers(int count) => numbers.Length == count && !numbers.Any(float.IsNaN);
        var car = Spawner.CurrentCar;
        switch (words.FirstOrDefault()) {
            case null:
                return "";
            case "frames" when Numbers(1) && numbers[0] >= 0 && numbers[0] % 1 == 0:
                Frames((int)numbers[0]);
                return "";
            case "press" when Numbers(2):
                Input.LeftButton = true;
                Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
                return "";
            case "drag" when Numbers(2):
                Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
                return "";
            case "release" when Numbers(0):
                Input.LeftButton = false;
                return "";
            case "click" when words.Length == 2 && Buttons.ContainsKey(words[1]):
                return Click(words[1]) ? "" : $"{words[1]} can't be clicked now";
            case "slide" when words.Length == 3 && Sliders.ContainsKey(words[1]) && !float.IsNaN(numbers[1]):
                Sliders[words[1]].value = numbers[1];
                return "";
            case "move" when Numbers(4) && car != null:
                car.Rigidbody.transform.position = new Vector3(numbers[0], numbers[1], 0);
                car.Rigidbody.velocity = new Vector2(numbers[2], numbers[3]);
                return "";
            case "show":
                return Show();
            default:
                return $"can't do '{line.Trim()}'; commands: {Commands}";
        }
    }

    string Show() {
        var car = Spawner.CurrentCar;
        var screen = new StringBuilder();
        foreach (var text in Texts.Values.Where(t => t.gameObject.activeInHierarchy))
            screen.AppendLine($"{text.name}: {text.text}{(text.color == Color.red ? " (red)" : "")}");
        screen.AppendLine($"HUD alpha {PlayTimeGroup.alpha:0.00}, magnet alpha {Magnet.GetComponent<CanvasGroup>().alpha:0.00}, magnet fill {Magnet.FillImage.fillAmount:0.00}");
        foreach (var button in Buttons.Values.Where(b => b.gameObject.activeInHierarchy))
            screen.AppendLine($"[{button.name}] {(button.interactable ? "interactable" : "not interactable")}");
        foreach (var slider in Sliders.Values)
            screen.AppendLine($"{slider.name} volume {slider.value:0.00}");
        screen.AppendLine($"Coins {Game.Coins}");
        if (car != null)
            screen.AppendLine($"Car {car.CarName} at {car.Rigidbody.transform.position}: fuel {car.FuelAmount:0.000}, engine {(car.Engine ? "on" : "off")}");
        screen.Append($"Game started {Game.GameStarted}, ended {Game.GameEnded}, paused {Game.Paused}");
        return screen.ToString();
    }
}
