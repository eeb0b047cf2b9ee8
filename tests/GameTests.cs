/*
 * Each test drives the game through a GameScene built anew, with saved values kept in a temporary
 * file that the constructor sets through PLAYERPREFS_PATH. NewScene restarts the engine, sets
 * every static delegate field in the game's assembly to null, subscribes Car.CarLose again to
 * record loss reasons, and runs one frame. Tests then feed scripted lines such as press, drag,
 * release, move, frames, click and slide to scene.Run, and check cars, texts, saved values and
 * camera state. Tests run one at a time because the engine, Time, Input and the environment
 * variable are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program anew, with its saved data in a temporary file.</summary>
public class GameTests {
    GameScene scene;
    /// <summary>
    /// Each reason passed to Car.CarLose is appended here, and tests compare the whole list, so a
    /// second report of the same loss fails them.
    /// </summary>
    readonly List<Car.LoseReason> losses = new List<Car.LoseReason>();

    public GameTests() {
        // xUnit builds a new GameTests for every test, so each test gets its own empty temporary
        // file and saved coins, levels and volumes never pass to another test.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetTempFileName());
        scene = NewScene();
    }

    // A new start of the program: an empty engine and the game's static events unset.
    GameScene NewScene() {
        Engine.Restart();
        // Static delegates would otherwise keep handlers from the previous scene's destroyed
        // objects; public and non-public static fields of any delegate type are cleared.
        foreach (var field in typeof(Car).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                field.SetValue(null, null);
        // This must come after the clearing above, which would otherwise remove this handler as
        // well.
        Car.CarLose += (c, reason) => losses.Add(reason);
        var s = new GameScene();
        s.Frames(1);
        return s;
    }

    /// <summary>
    /// Read anew on each use, so after a respawn or restart it names the spawner's new car.
    /// </summary>
    Car Car => scene.Spawner.CurrentCar;
    GameController Game => scene.Game;
    string Text(string name) => scene.Texts[name].text;

    /// <summary>
    /// Each scripted line must give back an empty string; any other result fails the test and shows
    /// that string.
    /// </summary>
    void Run(params string[] lines) {
        foreach (var line in lines)
            Assert.Equal("", scene.Run(line));
    }

    List<T> Parts<T>() {
        var parts = new List<T>();
        Car.GetComponentsInChildren(parts);
        return parts;
    }

    /// <summary>
    /// Screen point (960, 540) is the centre of the default 1920 by 1080 camera; the road's first
    /// point is the car's start at (0, 2).
    /// </summary>
    [Fact]
    public void PressingTheMouseStartsARoadTheEngineAndTheGame() {
        Assert.Equal(new Vector3(0, 2, 0), Car.Rigidbody.transform.position);
        Assert.False(Car.Engine);
        Assert.All(Parts<WheelJoint2D>(), j => Assert.False(j.useMotor));
        Run("press 960 540", "frames 1", "drag 1200 540", "frames 1", "release", "frames 1");
        var points = Object.FindObjectOfType<Road>().GetComponent<EdgeCollider2D>().points;
        Assert.Equal(2, points.Length);
        Assert.Equal(new Vector2(0, 2), points[0]);
        Assert.Equal(7.698f, points[1].x, 3);
        Assert.Equal(LayerMask.NameToLayer("Road"), Object.FindObjectOfType<Road>().gameObject.layer);
        Assert.True(Car.Engine);
        Assert.All(Parts<WheelJoint2D>(), j => Assert.True(j.useMotor));
        Assert.True(Game.GameStarted);
    }

    /// <summary>
    /// Ten frames of 0.02 s at 0.011 per second burn 0.0022 and leave 0.9978; the frame in which
    /// the press lands burns nothing, as in the pause test, where three frames burn two steps.
    /// </summary>
    [Fact]
    public void FuelBurnsAndAnEmptyTankEndsTheGameOnceTheCarIsNearlyStill() {
        Run("press 960 540", "frames 1", "release", "frames 10");
        Assert.Equal(1 - 10 * 0.011f * 0.02f, Car.FuelAmount, 5);
        Car.FuelAmount = 0.0001f;
        // With the tank empty the engine stops at once, but the loss waits for a nearly still car:
        // with a third move value of 5 the game goes on, and with 0.5 it ends with OutOfFuel.
        Run("move 0 2 5 0", "frames 1");
        Assert.False(Car.Engine);
        Assert.False(Game.GameEnded);
        Run("move 0 2 0.5 0", "frames 1");
        Assert.Equal(new[] { Car.LoseReason.OutOfFuel }, losses);
        Assert.True(Game.GameEnded);
        Car.Refuel();
        Assert.Equal(1, Car.FuelAmount);
        Assert.True(Car.Engine);
    }

    [Fact]
    public void TheMagnetRunsForItsTimeAndItsFillFollows() {
        Run("frames 60");
        Assert.False(Car.MagnetCollider.enabled);
        Car.MagnetRefuel();
        // Two hundred frames are 4 s and leave 6 s, so the charge began at 10 s and the fill reads
        // about 6/10; the next 310 frames (6.2 s) run past the end, and the time left stops at
        // exactly 0.
        Run("frames 200");
        Assert.True(Car.MagnetCollider.enabled);
        Assert.Equal(6, Car.MagnetTimeLeft, 3);
        Assert.InRange(scene.Magnet.FillImage.fillAmount, 0.6f, 0.63f);
        Run("frames 310");
        Assert.Equal(0, Car.MagnetTimeLeft);
        Assert.False(Car.MagnetCollider.enabled);
    }

    [Fact]
    public void FlyingOffOrLosingEveryMotorEndsTheGameOnce() {
        // Each case gets a fresh scene and an empty losses list: y −25.1 stands for flying off,
        // and destroying every wheel joint stands for a broken car. Five more frames must still
        // leave exactly one loss.
        foreach (var (breakCar, reason) in new (Action, Car.LoseReason)[] {
            (() => Run("move 0 -25.1 0 0"), Car.LoseReason.FlewOff),
            (() => Parts<WheelJoint2D>().ForEach(Object.Destroy), Car.LoseReason.BrokenCar) }) {
            scene = NewScene();
            losses.Clear();
            Run("press 960 540", "frames 1", "release");
            breakCar();
            Run("frames 5");
            Assert.Equal(new[] { reason }, losses);
            Assert.True(Game.GameEnded);
            Assert.False(Car.Engine);
            Assert.All(Parts<Wheel>(), w => Assert.Equal(10, w.Rigidbody.angularDrag));
        }
    }

    [Fact]
    public void UpgradesChargeTheLevelBeforeSaveAndApplyTheirCurves() {
        var panel = Object.FindObjectOfType<NameAndUpgradesUI>();
        // Turning the panel off and on must not subscribe it twice, so exactly one target of
        // OnCarSpawn may be the panel.
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        Assert.Single(CarSpawner.OnCarSpawn.GetInvocationList(), d => d.Target == (object)panel);
        // Each level-1 upgrade costs 20, as the price test shows for tires, so three of them take
        // 86 down to 26.
        Game.Coins = 86;
        Assert.True(scene.Click("Engine"));
        Assert.True(scene.Click("Tire"));
        Assert.True(scene.Click("Suspension"));
        Assert.Equal(26, Game.Coins);
        Assert.Equal("LEVEL 2 / 20", Text("Engine Level"));
        Assert.Equal("46", Text("Engine Price"));
        // At level 2 of 20 each value is its base plus 1/19 of a span, for example torque 50 +
        // 150/19 ≈ 57.89 and motor speed −2300 − 8700/19 ≈ −2757.89.
        Assert.All(Parts<WheelJoint2D>(), j => {
            Assert.Equal(50 + 150 / 19f, j.motor.maxMotorTorque, 3);
            Assert.Equal(-2300 - 8700 / 19f, j.motor.motorSpeed, 2);
            Assert.Equal(-0.8f + 0.2f / 19, j.anchor.y, 5);
            Assert.Equal(0.1f + 0.7f / 19, j.suspension.dampingRatio, 5);
        });
        Assert.Equal(0.2f + 0.6f / 19, Parts<Wheel>()[0].Rigidbody.sharedMaterial.friction, 5);
        // The level-2 engine costs 46, more than the 26 left, so Click reports false and the price
        // turns red.
        Assert.False(scene.Click("Engine"));
        Assert.Equal(Color.red, scene.Texts["Engine Price"].color);

        // A new start reads the same file, so the coins and all three levels carry over.
        scene = NewScene();
        Assert.Equal(26, Game.Coins);
        Assert.Equal((2, 2, 2), (Car.EngineLevel, Car.TiresLevel, Car.SuspensionLevel));
        Game.Coins = 100000;
        // Buying stops at level 20, where the price text reads MAX.
        while (scene.Click("Engine")) { }
        Assert.Equal(20, Car.EngineLevel);
        Assert.Equal("MAX", Text("Engine Price"));
    }

    [Fact]
    public void UpgradePricesFollowTheFormulaAtTheirLevels() {
        // Saved levels 2 and 5 give prices 46 and 196; tires were never saved, so they stay at
        // level 1 and cost 20.
        PlayerPrefs.SetInt("Jeep_engine", 2);
        PlayerPrefs.SetInt("Jeep_suspension", 5);
        scene = NewScene();
        Assert.Equal(new[] { "46", "196", "20" }, new[] { "Engine Price", "Suspension Price", "Tire Price" }.Select(Text));
    }

    [Fact]
    public void AnUpgradeClickWithoutACarChargesNothing() {
        Game.Coins = 100;
        // With no car the click still goes through but charges nothing.
        scene.Spawner.DestroyCurrentCar();
        Assert.True(scene.Click("Engine"));
        Assert.Equal(100, Game.Coins);
    }

    [Fact]
    public void TheHudShowsDistanceSpeedAndPlayTimeOnlyWhileAGameRuns() {
        // Before the press, a moving car still shows 0 km/h and the play-time group stays hidden
        // at alpha 0.
        Run("move 12.4 2 10 0", "frames 20");
        Assert.Equal("0km/h", Text("Speedometer"));
        Assert.Equal(0, scene.PlayTimeGroup.alpha);
        Run("press 960 540", "frames 20", "release");
        // 12.4 m from the start at x 0 shows as 12m, and a speed of 10 per second shows as 36 km/h
        // (10 × 3.6).
        Assert.Equal("12m", Text("Odometer"));
        Assert.Equal("36km/h", Text("Speedometer"));
        Assert.InRange(scene.PlayTimeGroup.alpha, 0.6f, 1);
        // Behind the start the odometer shows 0m rather than a negative distance.
        Run("move -5 2 0 0", "frames 1");
        Assert.Equal("0m", Text("Odometer"));
        // Dropping to y −30, below the −25.1 that counts as flying off above, ends the run; the
        // odometer keeps the 20m reached and the play-time group fades.
        Run("move 20 2 0 0", "frames 1", "move 20 -30 0 0", "frames 20");
        Assert.Equal("20m", Text("Odometer"));
        Assert.InRange(scene.PlayTimeGroup.alpha, 0, 0.5f);
    }

    [Fact]
    public void PauseStopsTimeAndRestartSpawnsAFreshCar() {
        // Three frames burn two steps of fuel, because the press frame burns none; the ten paused
        // frames burn nothing, because Engine.RunFrame scales deltaTime by a timeScale of 0 and
        // skips FixedUpdate.
        Run("press 960 540", "frames 3", "release", "click Pause", "frames 10");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1 - 2 * 0.011f * 0.02f, Car.FuelAmount, 5);
        Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        var first = Car;
        Run("click Pause", "click Restart");
        // This uses == rather than Assert.Null, so Object's equality operator, not the bare
        // reference, decides whether the old car counts as gone.
        Assert.True(first == null);
        Assert.NotNull(Car);
        Assert.False(Car.Engine);
        Assert.False(Game.GameStarted || Game.GameEnded || Game.Paused);
        Assert.False(scene.Menu.gameObject.activeSelf);
    }

    [Fact]
    public void RestartBeforeAGameKeepsTheCarAndUnpauses() {
        var first = Car;
        // Before a game starts, Restart keeps the very same car but still unpauses and hides the
        // menu.
        Run("click Pause", "click Restart");
        Assert.Same(first, Car);
        Assert.Equal(1, Time.timeScale);
        Assert.False(scene.Menu.gameObject.activeSelf);
    }

    [Fact]
    public void VolumesAreSavedSetOnTheMixerAndAppliedAtTheNextStart() {
        // The mixer gets 20 × log10 of the slider value in decibels, so 0.1 gives −20 and 0.01
        // gives −40; both values are saved and set again at the next start.
        Run("slide Music 0.1", "slide SFX 0.01");
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("MusicVolume"));
        scene.Sound.Mixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(-20, music, 3);
        scene = NewScene();
        Assert.Equal(0.01f, scene.Sliders["SFX"].value);
        scene.Sound.Mixer.GetFloat("SFXVolume", out float sfx);
        Assert.Equal(-40, sfx, 3);
    }

    [Fact]
    public void TheCameraFollowsEachCarAndFramesThePlay() {
        var framing = scene.VirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>();
        Assert.Same(Car.Rigidbody.transform, scene.VirtualCamera.Follow);
        Run("press 960 540", "frames 10", "release", "move 3 2 25 0", "frames 1");
        Assert.InRange(framing.m_ScreenX, 0.185f, 0.48f);
        Assert.Equal(0.401f, framing.m_DeadZoneHeight);
        Assert.Equal(25, framing.m_CameraDistance, 3);
        // With the car placed at (3, 2), the main camera sits 25 units back along z.
        Assert.Equal(new Vector3(3, 2, -25), scene.MainCamera.transform.position);
        scene.Spawner.SpawnCar();
        Assert.Same(Car.Rigidbody.transform, scene.VirtualCamera.Follow);
        var camera = scene.VirtualCamera;
        Object.Destroy(camera.gameObject);
        // After the virtual camera is destroyed, spawning still works and the old camera is not
        // pointed at the new car.
        scene.Spawner.SpawnCar();
        Assert.NotSame(Car.Rigidbody.transform, camera.Follow);
    }

    [Fact]
    public void AColorSchemeIsSetOnTheSceneAndReadBack() {
        var scheme = ScriptableObject.CreateInstance<ColorScheme>();
        int i = 0;
        // Each Color field gets its own red value (0.1, 0.2 and so on), so that two swapped fields
        // would fail the round trip below.
        foreach (var field in typeof(ColorScheme).GetFields().Where(f => f.FieldType == typeof(Color)))
            field.SetValue(scheme, new Color(0.1f * ++i, 0.5f, 0.2f));
        scheme.SunPosition = new Vector3(1, 2, 3);
        scheme.SunIntensity = 0.3f;
        scheme.SetScheme();
        Assert.Equal(scheme.BGTop, GameObject.FindGameObjectWithTag("Background Gradient").GetComponent<Renderer>().sharedMaterial.GetColor("_TopColor"));
        var current = ScriptableObject.CreateInstance<ColorScheme>();
        ColorScheme.InitFromCurrent(ref current);
        // Every public field read back from the scene, colours and sun settings alike, must equal
        // what SetScheme wrote.
        foreach (var field in typeof(ColorScheme).GetFields())
            Assert.Equal(field.GetValue(scheme), field.GetValue(current));
    }

    [Fact]
    public void TheBackgroundFillsTheViewAndMovesItsLeftmostTileRight() {
        var tiles = scene.Hills.m_renderers;
        // There are six tiles 20 apart; with the car at x 40 the positions become 0 to 100 in list
        // order, so the list is reordered along with the tiles.
        Assert.Equal(new float[] { -40, -20, 0, 20, 40, 60 }, tiles.Select(t => t.transform.position.x));
        Run("move 40 2 0 0", "frames 1");
        Assert.Equal(new float[] { 0, 20, 40, 60, 80, 100 }, tiles.Select(t => t.transform.position.x));
    }

    [Fact]
    public void TheSunFlareSpinsOnlyWhileVisible() {
        var flare = scene.SunFlare.transform;
        // The flare turns while visible, keeps its rotation while the car is at x 200 and it is
        // hidden, and is back at identity once the car returns to x 0.
        Run("frames 10");
        Assert.NotEqual(Quaternion.identity, flare.rotation);
        Run("move 200 2 0 0", "frames 1");
        var hidden = flare.rotation;
        Run("frames 10");
        Assert.Equal(hidden, flare.rotation);
        Run("move 0 2 0 0", "frames 1");
        Assert.Equal(Quaternion.identity, flare.rotation);
    }

    [Fact]
    public void AWheelOnTheRoadIsOnTheGroundAndASlippingWheelRaisesDust() {
        Run("press 960 540", "frames 1", "release");
        var road = Object.FindObjectOfType<Road>().gameObject;
        var wheels = Parts<Wheel>();
        var (back, front) = (wheels[0], wheels[1]);
        // There is no physics, so contacts are sent by hand: the front wheel touches the hills,
        // which don't count as ground, and the back wheel touches the road.
        front.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = scene.Hills.gameObject });
        back.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = road });
        Run("frames 1");
        Assert.False(front.Ground);
        Assert.True(back.Ground);
        Assert.False(Car.Air);
        Assert.Equal(0, Car.SlipPS.particleCount);
        // A grounded back wheel spinning at −360 counts as slipping and emits one dust particle in
        // the next frame.
        back.Rigidbody.angularVelocity = -360;
        Run("frames 1");
        Assert.Equal(1, Car.SlipPS.particleCount);
        // Losing its only road contact puts the car in the air.
        back.gameObject.SendMessage("OnCollisionExit2D", new Collision2D { gameObject = road });
        Run("frames 1");
        Assert.True(Car.Air);
    }

    [Fact]
    public void AMeshComesBackWholeFromItsSerializableInfo() {
        var mesh = new Mesh();
        mesh.SetVertices(new List<Vector3> { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) });
        mesh.SetTriangles(new List<int> { 0, 2, 1 }, 0);
        mesh.SetUVs(0, new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) });
        mesh.SetNormals(Enumerable.Repeat(new Vector3(0, 0, -1), 3).ToList());
        mesh.SetColors(Enumerable.Repeat(Color.red, 3).ToList());
        var copy = new SerializableMeshInfo(mesh).GetMesh();
        var (vertices, uvs, colors, triangles) = (new List<Vector3>(), new List<Vector2>(), new List<Color>(), new List<int>());
        copy.GetVertices(vertices);
        copy.GetUVs(0, uvs);
        copy.GetColors(colors);
        copy.GetTriangles(triangles, 0);
        Assert.Equal(new Vector3(1, 0, 0), vertices[1]);
        Assert.Equal(new Vector2(0, 1), uvs[2]);
        Assert.Equal(Color.red, colors[0]);
        // The copy must keep the triangle order 0, 2, 1 just as it was set.
        Assert.Equal(new[] { 0, 2, 1 }, triangles);
    }
}
