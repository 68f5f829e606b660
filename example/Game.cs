// The host: does Unity's part for the game's scripts. It holds the build list, builds each scene in
// code (no scene files), puts the assets in Resources, runs the frames and presses the buttons.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameType = TCS_GameplayHandler.GameType;
using Object = UnityEngine.Object;

/// <summary>
/// Holds no instance state: everything goes through Engine's static lists, and the static
/// constructor runs on the first use of Game, normally the call to Start.
/// </summary>
public static class Game
{
    // Panels an inspector field names start hidden, but for these.
    static readonly string[] shown = { "entranceMenu", "backgroundMenu", "gameplayCanvas", "platform", "skipUIButton", "cam1" };
    /// <summary>
    /// Animator bools that Screen prints after an object's name when they are set; other bools
    /// never show.
    /// </summary>
    static readonly string[] flags = { "BarEnabled", "PlatformEngaged", "Win" };
    /// <summary>
    /// Made once as prefabs and handed to every arena scene, so the same array outlives each scene
    /// load.
    /// </summary>
    static readonly GameObject[] aiCars;

    // Assets are made before any scene is loaded.
    static Game()
    {
        // These run while Engine.scene.name is still null, so every object made here is a prefab:
        // never found by FindObjectsOfType and never destroyed by a scene load.
        Resources.assets["TCS_Properties"] = new TCS_Properties();
        // Only Car and Helicopter start unlocked, and Helicopter can be picked neither for arena
        // nor for highway.
        Resources.assets["TCS_PlayerVehicles"] = new TCS_PlayerVehicles
        {
            vehicles = new[] { Vehicle("Car", 0, true, true, true), Vehicle("Sports", 1000, false, true, true), Vehicle("Truck", 3000, false, false, true), Vehicle("Helicopter", 0, true, false, false) }
        };
        aiCars = new[] { AICar("AI 1"), AICar("AI 2"), AICar("AI 3") };
        // Index 0, Loading, is what Start loads; LoadScene(string) looks names up here, so an
        // unlisted name only logs an error.
        Engine.buildList = new[] { "Loading", "MainMenu", "Town", "Town_Night", "Town_Highway", "Town_Highway_Night", "Arena", "Arena 1", "Arena 2", "Arena 3" };
        // Engine.Load calls Build with the scene name after clearing the old scene, then wakes
        // what Build made.
        Engine.build = Build;
    }

    /// <summary>
    /// The Rigidbody and controller come before TCS_PlayerHandler, whose Awake on each clone looks
    /// both up; the helicopter gets ChopperController instead, so its handler finds no car
    /// controller.
    /// </summary>
    static TCS_PlayerVehicles.PlayerVehicle Vehicle(string name, float price, bool unlocked, bool arena, bool highway)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<Rigidbody>();
        if (name == "Helicopter")
            prefab.AddComponent<ChopperController>();
        else
            prefab.AddComponent<RCC_CarControllerV3>();
        return new TCS_PlayerVehicles.PlayerVehicle { vehicle = prefab.AddComponent<TCS_PlayerHandler>(), price = price, unlocked = unlocked, selectableForArena = arena, selectableForHighway = highway };
    }

    /// <summary>
    /// TCS_ArenaAIDeath on each AI prefab counts the car out once it falls below its deathHeight.
    /// </summary>
    static GameObject AICar(string name)
    {
        var prefab = new GameObject(name);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<RCC_CarControllerV3>();
        prefab.AddComponent<TCS_ArenaAIDeath>();
        return prefab;
    }

    /// <summary>
    /// LoadScene only marks scene 0 pending; EndFrame performs the load, so the Loading scene is
    /// built and awake before Program prints the first screen.
    /// </summary>
    public static void Start()
    {
        SceneManager.LoadScene(0);
        Engine.EndFrame();
    }

    /// <summary>
    /// Called while a scene is building, so the object joins Engine.objects; its behaviours are
    /// woken afterwards by Load, not here.
    /// </summary>
    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    // Objects in a row along the road, one spacing apart.
    static Transform[] Row(string name, int count, float x, float spacing) => Enumerable.Range(1, count).Select(i =>
    {
        // Numbering starts at 1, so Row("road", 3, 0, 100) gives road1, road2, road3 at z = 100,
        // 200, 300 and none at the origin.
        var g = new GameObject(name + i);
        g.transform.position = new Vector3(x, 0, spacing * i);
        return g.transform;
    }).ToArray();

    /// <summary>
    /// Loading and MainMenu get fixed objects; every other name is a gameplay scene whose mode and
    /// time of day come from the name itself.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "Loading")
            Add<AdInitialization>("AdInitialization");
        else if (scene == "MainMenu")
        {
            Add<TCS_MenuHandlerMainMenu>("MainMenuHandler");
            Add<TCS_Error>("Error");
        }
        else
        {
            var gameplay = Add<TCS_GameplayHandler>("GameplayHandler");
            // "Arena 2" gives arenaMode, "Town_Highway_Night" highwayMode and "Town" freeRoamMode;
            // the Arena test comes first, so it wins over Highway.
            gameplay._gameType = scene.StartsWith("Arena") ? GameType.arenaMode : scene.Contains("Highway") ? GameType.highwayMode : GameType.freeRoamMode;
            // Only Town_Night and Town_Highway_Night end in Night; every arena scene is day.
            gameplay._dayType = scene.EndsWith("Night") ? TCS_GameplayHandler.DayType.night : TCS_GameplayHandler.DayType.day;
            var camera = Add<TCS_VehicleCamera>("vehicleCamera");
            camera.gameObject.AddComponent<Camera>();
            camera.gameObject.AddComponent<FlareLayer>();
            Add<Light>("light").flare = new Flare();
            Add<TCS_MenuHandlerGameplay>("MenuHandlerGameplay");
            Add<TCS_GameOverPanel>("GameOverPanel");
            if (gameplay._gameType == GameType.highwayMode)
            {
                var roads = Add<TCS_RoadPooling>("RoadPooling");
                // Spacing is the pooler's own roadLength, so pieces start one length apart,
                // matching its move of a passed piece ahead by roadLength times the count.
                roads.roads = Row("road", 3, 0, roads.roadLength);
                var traffic = Add<TCS_TrafficPooling>("TrafficPooling");
                // Traffic runs at x = 4, off the coins' line at x = 0.
                traffic.trafficCars = Row("traffic", 3, 4, traffic.distance);
                var coins = Add<TCS_CoinsPooling>("CoinsPooling");
                coins.coins = Row("coin", 5, 0, coins.distance);
            }
            else if (gameplay._gameType == GameType.arenaMode)
            {
                var arena = Add<TCS_ArenaHandler>("ArenaHandler");
                arena.aiCars = aiCars;
                // Four spawn points at x = 10, z = 10 to 40.
                arena.aiSpawnPositions = Row("aiSpawnPosition", 4, 10, 10);
                arena.vehicleCamera = camera;
                Add<RCC_AIWaypointsContainer>("waypoints");
            }
            else
                new GameObject("platform02");
        }
        // Runs after every object is made so Fill can reuse objects by name; the array is taken
        // once, so behaviours that Fill itself adds are not filled in turn.
        foreach (MonoBehaviour b in Object.FindObjectsOfType(typeof(MonoBehaviour)))
            Fill(b);
        // Only arena scenes have a handler; the objects Fill gave its platform and introCamera
        // fields get an Animator, and the camera a FlareLayer, on top.
        if (Object.FindObjectOfType<TCS_ArenaHandler>() is TCS_ArenaHandler handler)
        {
            handler.platform.AddComponent<Animator>();
            handler.introCamera.gameObject.AddComponent<Animator>();
            handler.introCamera.gameObject.AddComponent<FlareLayer>();
        }
    }

    // Gives each empty inspector field of the game's scripts an object named after it.
    static void Fill(MonoBehaviour b)
    {
        // Only the game's own scripts, in the assembly holding TCS_GameplayHandler; host-made
        // components such as Camera or Text are skipped.
        if (b.GetType().Assembly != typeof(TCS_GameplayHandler).Assembly)
            return;
        foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type t = f.FieldType;
            // Fields already set by the host or an initializer, and private fields without
            // SerializeField, are left alone; value types are never null, so they keep their
            // defaults.
            if (f.GetValue(b) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                continue;
            if (t == typeof(string))
                f.SetValue(b, "");
            else if (t == typeof(Sprite))
                f.SetValue(b, new Sprite { name = f.Name });
            else if (t == typeof(GameObject) || t.IsSubclassOf(typeof(Component)))
            {
                // Fields of one name in two scripts share one object, as the gameplay canvas does.
                GameObject g = Engine.objects.FirstOrDefault(o => o.name == f.Name && t == typeof(GameObject)) ?? new GameObject(f.Name);
                // Only GameObject fields are shared by name; a component field always gets a new
                // object of its own.
                g.SetActive(t != typeof(GameObject) || shown.Contains(f.Name));
                // A Transform field takes the object's built-in transform; other types are added,
                // so a Text field errorText gets an object errorText carrying a Text.
                f.SetValue(b, t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : g.AddComponent(t));
            }
        }
    }

    // "wait SECONDS" runs frames of 0.02 s; "Type.Method [argument]" presses a button in a frame.
    public static void Run(string line)
    {
        // At most two words, so the argument may hold spaces, as in "Arena 1".
        string[] words = line.Trim().Split(' ', 2);
        if (words[0] == "wait")
        {
            // "wait 1" runs Math.Round(1 / 0.02) = 50 frames; "wait 0.005" rounds to 0 and runs
            // none.
            for (int n = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / .02f); n > 0; n--)
                Engine.Frame(.02f);
            return;
        }
        // "TCS_Error.ShowError" names a type in the game's assembly and a public method; a name
        // without a dot or an unknown type throws, and Program prints the message.
        string[] call = words[0].Split('.');
        Type type = typeof(TCS_GameplayHandler).Assembly.GetType(call[0]);
        MethodInfo method = type.GetMethod(call[1]);
        // Every parameter takes the same argument: a GameObject parameter gets the scene object of
        // that name (null if none), any other is converted; a method without parameters never
        // reads it.
        object[] arguments = method.GetParameters().Select(p => p.ParameterType == typeof(GameObject)
            ? Engine.objects.FirstOrDefault(g => g.name == words[1])
            : Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // Called on the first active instance of the type; DoNotWrapExceptions lets the method's
        // own exception reach Program with its own message.
        method.Invoke(Object.FindObjectOfType(type), BindingFlags.DoNotWrapExceptions, null, arguments, null);
        // One frame follows each press, so its results, such as a pending scene load, appear in
        // the next screen.
        Engine.Frame(.02f);
    }

    /// <summary>
    /// At most one decimal: (2, 0, 12.34) prints as (2, 0, 12.3).
    /// </summary>
    static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#}, {2:0.#})", p.x, p.y, p.z);

    // The scene and each active object with what it shows.
    public static string Screen()
    {
        var screen = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "[{0}] time scale {1}, volume {2}{3}, quality {4}\n",
            SceneManager.GetActiveScene().name, Time.timeScale, AudioListener.volume, AudioListener.pause ? " (paused)" : "", QualitySettings.GetQualityLevel()));
        // Inactive objects and prefabs are left out; each part is added only when the object has
        // that component, and positions only for bodies and cameras.
        foreach (GameObject g in Engine.objects.Where(g => g.activeSelf))
            screen.Append("  ").Append(g.name)
                .Append(g.GetComponent<Text>() is Text text ? " \"" + text.text + "\"" : "")
                .Append(g.GetComponent<Slider>() is Slider slider ? slider.value.ToString(" 0.##", CultureInfo.InvariantCulture) : "")
                .Append(g.GetComponent<Image>() is Image image && image.sprite ? " " + image.sprite.name : "")
                .Append(g.GetComponent<Animator>() is Animator animator ? string.Concat(flags.Where(animator.GetBool).Select(f => " " + f)) : "")
                .Append(g.GetComponent<RCC_CarControllerV3>() is { canControl: false } ? " (no control)" : "")
                .Append(g.GetComponent<Rigidbody>() || g.GetComponent<Camera>() ? At(g.transform.position) : "")
                .AppendLine();
        return screen.ToString();
    }
}
