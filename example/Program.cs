// The start. It does the engine host's part and no more: it builds the game's scenes in code (what
// their scene files would hold: objects, names, tags, components and inspector values), registers
// them in build order, loads scene 0, then reads commands from standard input, one a line, runs
// frames and passes the player's input. README.md lists the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ixvitro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Each frame advances game time by 0.02 s, so a wait of 1 second runs 50 frames, and press,
    /// release and drag each cost 0.02 s.
    /// </summary>
    const float frameTime = 0.02f;

    public static void Main()
    {
        // Register has to run before the first Load, because scenes are loaded by the names it
        // adds. The loop ends when standard input ends and ReadLine gives null.
        Register();
        Load("MainMenu");
        string line;
        while ((line = Console.ReadLine()) != null)
            Execute(line);
    }

    /// <summary>The scenes in build order, and the player's cars in Resources.</summary>
    public static void Register()
    {
        // Registration order is the build order, so MainMenu is scene 0 and the two levels follow
        // it. Each level's number is the z of its finish line: 500 for Level1 and 800 for Level2.
        SceneManager.AddScene("MainMenu", BuildMainMenu);
        SceneManager.AddScene("Level1", () => BuildLevel(500));
        SceneManager.AddScene("Level2", () => BuildLevel(800));
        // The names Car_0 to Car_2 match the menu cars' object names, which Offer copies into
        // resourceName, so a car saved in the menu can be loaded by that name in a race. Only
        // Car_2 gets NOS and turbo.
        for (int i = 0; i < 3; i++)
            Resources.Add("Car_" + i, Car("Car_" + i, "Player", i == 2));
    }

    public static void Execute(string line)
    {
        // Trimming and dropping empty entries lets words be separated by any number of spaces. A
        // blank line returns with nothing run.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // A missing word (IndexOutOfRangeException), a bad number (FormatException) or an error in
        // game code is printed as one line, so one bad command does not end the session.
        try
        {
            switch (words[0])
            {
                case "wait":
                    // The frame count is the seconds divided by frameTime, rounded. For example,
                    // wait 1.5 gives 75 frames, while wait 0.005 gives 0.25, which rounds to 0 and
                    // runs no frames; a negative time also runs none.
                    for (int frames = (int)Math.Round(Number(words[1]) / frameTime); frames > 0; frames--)
                        SceneManager.RunFrame(frameTime);
                    break;
                case "press":
                    // The press is followed by exactly one frame, so scripts see GetButtonDown
                    // true in that frame only. Release and drag work the same way.
                    Input.Press(Number(words[1]), Number(words[2]));
                    SceneManager.RunFrame(frameTime);
                    break;
                case "release":
                    Input.Release(Number(words[1]), Number(words[2]));
                    SceneManager.RunFrame(frameTime);
                    break;
                case "drag":
                    // Drag takes only a horizontal distance in pixels, which becomes one moved
                    // touch for the next frame.
                    Input.Drag(Number(words[1]));
                    SceneManager.RunFrame(frameTime);
                    break;
                case "load":
                    Load(words[1]);
                    break;
                case "click":
                    // FindObjectsOfType skips inactive objects, so a button under a hidden panel,
                    // such as Accept inside PromptPanel, gives no active button until the panel is
                    // shown. When names repeat, the first created button wins.
                    Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1]);
                    // The bool conversion is false both for null and for a destroyed button.
                    if (button)
                        button.onClick.Invoke();
                    else
                        Console.WriteLine("no active button " + words[1]);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    // Any other first word is tried as TYPE.METHOD.
                    Call(words);
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection wraps an exception thrown inside the invoked method in a
            // TargetInvocationException; the inner exception carries the game's own message.
            Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
    }

    /// <summary>Loads a scene and runs its first frame, as the engine shows it.</summary>
    static void Load(string scene)
    {
        Application.LoadLevel(scene);
        SceneManager.RunFrame(frameTime);
    }

    /// <summary>
    /// The invariant culture makes 0.5 parse the same on every machine, whatever decimal sign its
    /// locale uses.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>TYPE.METHOD [ARG]: what a button wired to that method in the inspector does.</summary>
    static void Call(string[] words)
    {
        // A word such as MainMenu.UpdateUI splits into a type name and a method name. A word with
        // no dot, or with two dots, leaves target null and ends as unknown command.
        string[] name = words[0].Split('.');
        // The type is matched by its short name against the behaviours on active objects, and the
        // first one created wins.
        MonoBehaviour target = name.Length == 2 ? Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == name[0]) : null;
        // GetMethod by name alone finds public methods only, and a name with overloads throws
        // AmbiguousMatchException, which Execute prints. The ?. also means name[1] is never read
        // when the word had no dot.
        MethodInfo method = target?.GetType().GetMethod(name[1]);
        if (method == null)
        {
            Console.WriteLine("unknown command: " + string.Join(' ', words));
            return;
        }
        // Parameters take the following words in order, each converted to that parameter's type;
        // for one int parameter, the word 2 becomes the int 2. Too few words throw
        // IndexOutOfRangeException, and extra words are ignored.
        object[] arguments = method.GetParameters()
            .Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(target, arguments);
    }

    /// <summary>Every active object that shows something, one a line.</summary>
    static void Show()
    {
        // Only transforms on active objects are listed, in creation order, so hidden panels and
        // everything under them do not appear.
        foreach (Transform transform in Object.FindObjectsOfType<Transform>())
        {
            GameObject go = transform.gameObject;
            List<string> parts = new List<string>();
            // A position within 0.001 of the origin counts as none and is left out.
            if (Vector3.Distance(transform.position, new Vector3()) > 0.001f)
                parts.Add("at " + transform.position);
            if (transform.eulerAngles.y != 0)
                parts.Add($"yaw {transform.eulerAngles.y:0.#}");
            // The z angle is printed less 360, so a z of 330 shows as turned -30.
            if (transform.eulerAngles.z != 0)
                parts.Add($"turned {transform.eulerAngles.z - 360:0.#}");
            if (go.GetComponent<Camera>())
                parts.Add("camera");
            Text text = go.GetComponent<Text>();
            if (text)
                parts.Add($"text \"{text.text?.Replace("\n", " / ")}\"" + (text.enabled ? "" : " off"));
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh)
                parts.Add($"text \"{mesh.text}\"");
            Image image = go.GetComponent<Image>();
            if (image)
                parts.Add($"image {(image.sprite ? image.sprite.name : "-")} fill {image.fillAmount:0.##} {(image.enabled ? "on" : "off")}"
                    + (image.color.a != 1 ? $" alpha {image.color.a:0.##}" : ""));
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer)
                parts.Add("texture " + renderer.sharedMaterial.mainTexture?.name);
            // An object with nothing to show, such as an empty holder at the origin, prints no
            // line.
            if (parts.Count > 0)
                Console.WriteLine(Path(transform) + ": " + string.Join(", ", parts));
        }
    }

    /// <summary>
    /// Names are joined from the root down, for example PromptPanel/Accept.
    /// </summary>
    static string Path(Transform transform) =>
        transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;

    /// <summary>
    /// With no parent the object is a root. An inactive object still exists, but Find and
    /// FindObjectsOfType skip it and everything below it.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Make(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, string sprite = null, bool active = true)
    {
        Image image = Make(name, parent, active).AddComponent<Image>();
        // A sprite here is only a name, which Show prints; a null sprite prints as -.
        image.sprite = sprite == null ? null : new Sprite { name = sprite };
        return image;
    }

    /// <summary>A panel is an image that holds other UI.</summary>
    static GameObject Panel(string name, Transform parent = null, bool active = true) => Picture(name, parent, "Panel", active).gameObject;

    /// <summary>
    /// The button's sprite is named after the button, and its object name is what the click command
    /// matches.
    /// </summary>
    static Button Press(string name, Transform parent) => Picture(name, parent, name).gameObject.AddComponent<Button>();

    static GameObject Cam(string name, Transform parent, Vector3 position, bool active)
    {
        GameObject camera = Make(name, parent, active);
        camera.AddComponent<Camera>();
        camera.transform.position = position;
        return camera;
    }

    /// <summary>
    /// These textures carry only a name, which Show prints for each renderer that uses them.
    /// </summary>
    static Texture2D[] Blank(params string[] names) => names.Select(n => new Texture2D { name = n }).ToArray();

    static void BuildMainMenu()
    {
        // Camera.main looks for an active camera tagged MainCamera, so this tag makes it the
        // menu's main camera.
        Cam("MainCamera", null, new Vector3(0, 0.5f, -6), true).tag = "MainCamera";
        // Each material is one object, given to the matching part of all three cars, so those
        // parts share it.
        Material body = new Material { name = "Body" }, decal = new Material { name = "Decal" }, tyre = new Material { name = "Tyre" };
        Transform[] vehicles = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            vehicles[i] = Make("Car_" + i).transform;
            // The box lets Physics.Raycast hit the car. All three cars stand at the origin, so
            // their boxes coincide, and at equal distance Raycast keeps the first created active
            // one.
            vehicles[i].gameObject.AddComponent<Collider>().size = new Vector3(2, 1.5f, 4);
            // CarUpgrade finds these children by the names CarBody, CarDecal and Tyre, so those
            // names must stay as written.
            foreach ((string part, Material material) in new[] { ("CarBody", body), ("CarDecal", decal), ("Tyre", tyre) })
                Make(part, vehicles[i]).AddComponent<Renderer>().sharedMaterial = material;
        }

        Transform ui = Make("SelectUI").transform;
        CarSelection selection = Make("CarSelection").AddComponent<CarSelection>();
        // Offer's arguments are cash price, coin price and unlocked, then speed, acceleration,
        // handling and braking. Only Street starts unlocked, and it is free.
        selection.menuVehicles = new[]
        {
            Offer("Street", vehicles[0], 0, 0, true, .5f, .4f, .6f, .5f),
            Offer("Sport", vehicles[1], 500, 10, false, .7f, .7f, .7f, .6f),
            Offer("Super", vehicles[2], 2000, 300, false, .9f, .9f, .8f, .9f),
        };
        // The prompt panel starts hidden, so Accept and Cancel cannot be clicked until the prompt
        // is shown.
        selection.promptPanel = Panel("PromptPanel", null, false);
        selection.promptText = Label("PromptText", selection.promptPanel.transform);
        selection.Accept = Press("Accept", selection.promptPanel.transform);
        selection.Cancel = Press("Cancel", selection.promptPanel.transform);
        selection.inAppPanel = Panel("InAppPanel", null, false);
        selection.vehicleName = Label("VehicleName", ui);
        selection.selectVehicleButton = Press("Select", ui);
        selection.startRaceButton = Press("StartRace", ui);
        selection.buyByCash = Press("BuyByCash", ui);
        selection.buyByCoins = Press("BuyByCoins", ui);
        selection.customizeButton = Press("Customize", ui);
        selection.speed = Picture("SpeedBar", ui, "Bar");
        selection.accel = Picture("AccelerationBar", ui, "Bar");
        selection.handling = Picture("HandlingBar", ui, "Bar");
        selection.braking = Picture("BrakingBar", ui, "Bar");
        // These two sprites sit on no object; they are only handed to CarSelection.
        selection.select = new Sprite { name = "Select" };
        selection.selected = new Sprite { name = "Selected" };
        selection.cashPrice = Label("CashPrice", ui);
        selection.coinsPrice = Label("CoinsPrice", ui);
        selection.locked = Picture("Locked", ui, "Lock");
        selection.nextArrow = Press("NextArrow", ui);
        selection.prevArrow = Press("PrevArrow", ui);

        MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
        menu.lblCoins = Label("Coins", null);
        menu.lblCash = Label("Cash", null);

        CarUpgrade upgrade = Make("CarUpgrade").AddComponent<CarUpgrade>();
        upgrade.customizePanel = Panel("CustomizePanel", null, false);
        upgrade.setupPanel = Panel("SetupPanel", null, false);
        // Inside the customize panel, only the body colour panel starts active; the decal and tyre
        // panels start hidden.
        upgrade.BodyColorPanel = Panel("BodyColorPanel", upgrade.customizePanel.transform);
        upgrade.DecalPanel = Panel("DecalPanel", upgrade.customizePanel.transform, false);
        upgrade.TyreColorPanel = Panel("TyreColorPanel", upgrade.customizePanel.transform, false);
        upgrade.toHideComponents = new[] { ui.gameObject };
        // Four textures go with four body and four tyre buttons, and three decals with three decal
        // buttons, so item i of each list pairs with button i.
        upgrade.textures = Blank("White", "Red", "Blue", "Black");
        upgrade.decals = Blank("Plain", "Stripes", "Flames");
        upgrade.btnBodyColors = Items("BodyColor", 4, upgrade.BodyColorPanel);
        upgrade.btnTyreColors = Items("TyreColor", 4, upgrade.TyreColorPanel);
        upgrade.btnDecalColors = Items("Decal", 3, upgrade.DecalPanel);
        // Only Car_0's renderers are handed over, though the materials they hold are shared with
        // the other two cars.
        upgrade.meshBody = vehicles[0].Find("CarBody").GetComponent<Renderer>();
        upgrade.meshDecal = vehicles[0].Find("CarDecal").GetComponent<Renderer>();
        upgrade.meshTyre = vehicles[0].Find("Tyre").GetComponent<Renderer>();

        Make("Turntable").AddComponent<AutoRotate>().RotateSpeed = 10;
    }

    /// <summary>
    /// resourceName is the car object's name (Car_0 to Car_2), the same names Register gives the
    /// cars in Resources.
    /// </summary>
    static CarSelection.MenuVehicle Offer(string name, Transform vehicle, int cash, int coins, bool unlocked, float speed, float acceleration, float handling, float braking) =>
        new CarSelection.MenuVehicle
        {
            name = name, resourceName = vehicle.name, vehicle = vehicle, CashPrice = cash, CoinsPrice = coins, unlocked = unlocked,
            speed = speed, acceleration = acceleration, handling = handling, braking = braking,
        };

    /// <summary>Colour or decal buttons, each holding LockIcon, Price and BuyBt; a button's place is its item's number.</summary>
    static GameObject[] Items(string name, int count, GameObject panel) => Enumerable.Range(0, count).Select(i =>
    {
        // Each button is named with its index, for example BodyColor0 to BodyColor3. Its children
        // have the same three names in every item, so they are told apart only by their parent.
        GameObject item = Press(name + i, panel.transform).gameObject;
        Picture("LockIcon", item.transform, "Lock");
        Label("Price", item.transform, "20");
        Picture("BuyBt", item.transform, "Buy");
        return item;
    }).ToArray();

    /// <summary>
    /// The resource cars and the level's PlayerCar share the Player tag, while the level's AI car
    /// is tagged AI. Every car gets the same 2 x 1.5 x 4 box as the menu cars.
    /// </summary>
    static GameObject Car(string name, string tag, bool extras)
    {
        GameObject car = Make(name);
        car.tag = tag;
        RCC_CarControllerV3 controller = car.AddComponent<RCC_CarControllerV3>();
        // The chained assignment sets both flags to extras.
        controller.useNOS = controller.useTurbo = extras;
        car.AddComponent<Tracker>();
        car.AddComponent<Collider>().size = new Vector3(2, 1.5f, 4);
        return car;
    }

    /// <summary>
    /// Each line is a trigger box 12 wide, 4 high and 1 deep across the road at z, named after its
    /// tag plus Line.
    /// </summary>
    static GameObject Line(string tag, float z)
    {
        GameObject line = Make(tag + "Line");
        line.tag = tag;
        line.transform.position = new Vector3(0, 0, z);
        Collider box = line.AddComponent<Collider>();
        box.size = new Vector3(12, 4, 1);
        box.isTrigger = true;
        return line;
    }

    /// <summary>
    /// length is the finish line's z. For Level1 the lines stand at 20 (Start), 400 (BeforeFinish),
    /// 500 (Finish) and 550 (StopTimer).
    /// </summary>
    static void BuildLevel(float length)
    {
        RaceManager race = Make("RaceManager").AddComponent<RaceManager>();
        // With loadPreferences set, RaceManager.Awake has LevelLoader swap the playerCar below for
        // a copy of the car saved in the menu.
        race.loadPreferences = true;
        race.gameObject.AddComponent<LevelLoader>();
        race.aiCar = Car("AICar", "AI", false);
        race.aiCar.AddComponent<RCC_AICarController>();
        race.playerCar = Car("PlayerCar", "Player", false);
        // The spawns stand 4 apart across the road, the player at x -2 and the AI at x 2.
        race.PlayerSpawn = Make("PlayerSpawn").transform;
        race.PlayerSpawn.position = new Vector3(-2, 0, 0);
        race.aiSpawn = Make("AISpawn").transform;
        race.aiSpawn.position = new Vector3(2, 0, 0);
        Line("Start", 20);
        Line("BeforeFinish", length - 100);
        race.FinishLine = Line("Finish", length);
        Line("StopTimer", length + 50);

        race.StartCountainer = Make("Countdown");
        // Count3, Count2 and Count1 start hidden, each showing its own number, in that order in
        // the array.
        race.StartCount = new[] { "3", "2", "1" }.Select(n => Label("Count" + n, race.StartCountainer.transform, n, false).gameObject).ToArray();
        race.ingamePanel = Panel("IngamePanel");
        Transform hud = race.ingamePanel.transform;
        race.lblTimer = Label("Timer", hud, "TIME : 00:00:000");
        race.UIPanel = Panel("UIPanel");
        // The pause and end panels start hidden, so NextLevel and Restart cannot be clicked until
        // the end panel is shown.
        race.PausePanel = Panel("PausePanel", null, false);
        race.EndPanel = Panel("EndPanel", null, false);
        Transform end = race.EndPanel.transform;
        race.resultLabel = Label("Result", end);
        race.WinnerText = Label("Winner", end);
        race.LosserText = Label("Loser", end);
        race.ResultInfo = Label("Rewards", end);
        race.SummaryInfo = Label("Times", end);
        race.TotalRewards = Label("Total", end);
        race.btnNextLevelEndGame = Press("NextLevel", end).gameObject;
        race.btnRestartEndGame = Press("Restart", end).gameObject;
        race.resultLabel3d = Make("ResultLabel3D", null, false).AddComponent<TextMesh>();

        GameObject target = Make("CameraTarget");
        target.tag = "CameraTarget";
        // The follower starts on the scene's PlayerCar; tagTarget names the Player tag, which the
        // resource cars carry too.
        FollowTarget follow = target.AddComponent<FollowTarget>();
        follow.target = race.playerCar.transform;
        follow.findByTag = follow._FollowTarget = true;
        follow.tagTarget = "Player";

        CameraManager cameras = Make("CameraManager").AddComponent<CameraManager>();
        cameras.changeTime = 2;
        // targetTag matches the tag set on CameraTarget above.
        cameras.targetTag = "CameraTarget";
        cameras.rotationRight = 20;
        cameras.rotationLeft = -20;
        // The chase camera starts hidden at the origin and keeps 6 behind the camera target, at
        // the follow script's default height.
        SmoothFollow chase = Cam("RaceCamera", null, new Vector3(), false).AddComponent<SmoothFollow>();
        chase.target = target.transform;
        chase.distance = 6;
        cameras.RaceCamera = new[] { chase.gameObject };
        // The finish camera stands 10 to the side and 2 up, level with the finish line.
        cameras.FinishCamera = Cam("FinishCamera", null, new Vector3(10, 2, length), false);
        cameras.CinemaCamContainer = Make("CinematicCameras");
        // For i = 0, 1 and 2 this gives x = -8, 0 and 8, all 2 up at z 30, just past the start
        // line at 20; all three start hidden.
        cameras.CinematicCameras = Enumerable.Range(0, 3)
            .Select(i => Cam("CinematicCamera" + i, cameras.CinemaCamContainer.transform, new Vector3(8 * i - 8, 2, 30), false)).ToArray();

        UIDisplay display = Make("Dashboard").AddComponent<UIDisplay>();
        display.RPMNeedle = Picture("RPMNeedle", hud, "Needle").gameObject;
        display.KMHNeedle = Picture("KMHNeedle", hud, "Needle").gameObject;
        display.turboGauge = Make("TurboGauge", hud);
        // Each gauge holds one needle, so hiding a gauge hides its needle too.
        display.BoostNeedle = Picture("BoostNeedle", display.turboGauge.transform, "Needle").gameObject;
        display.NOSGauge = Make("NOSGauge", hud);
        display.NoSNeedle = Picture("NoSNeedle", display.NOSGauge.transform, "Needle").gameObject;
        display.ShiftAlert = Label("ShiftAlert", hud);
        display.RPMLabel = Label("RPM", hud);
        display.KMHLabel = Label("Speed", hud);
        display.GearLabel = Label("Gear", hud);
        // The fade image has no sprite and sits at the root, outside the HUD.
        display.img = Picture("Fade", null);
        Make("GoogleMobileAds").AddComponent<GoogleMobileAdsDemoScript>();
    }
}
