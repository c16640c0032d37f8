// Stand-in of the engine's host: builds the scenes' objects in code, runs the frames and turns typed
// commands into clicks, taps, keys and contacts. The scripts in src/ do the game's work.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Baseline for the static ad counter, shared by every host: State reports Advertisement.shown
    /// minus this and then raises the baseline, so each answer counts only the ads shown since the
    /// previous State.
    /// </summary>
    int adsShown = Advertisement.shown;

    /// <summary>
    /// A new host always starts in the menu scene, and Load clears the static object list, so
    /// objects left by an earlier host are dropped.
    /// </summary>
    public Host() => Load("MainMenu");

    public string scene { get; private set; }

    public static void Main()
    {
        Host host = new Host();
        Console.WriteLine(host.State());
        string line;
        // The quit flag is tested before a line is read, so after the menu's Exit the loop ends
        // without waiting for more input.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(host.Run(line));
    }

    // Builds a scene by name; the old objects are gone. Start runs on each new object before the
    // first frame.
    void Load(string name)
    {
        scene = name;
        // Cleared before the rebuild so that the request that led here is not loaded again at the
        // end of the next frame.
        SceneManager.requested = null;
        SceneManager.objects.Clear();
        // Any other name, such as the TwoPlayers that both menu buttons ask for, builds the same
        // table.
        if (name == "MainMenu")
            Make("Menu").AddComponent<MainMenu>();
        else
            BuildTable();
        // Start runs only once every object is built, so a script's Start can find any other
        // object by name or tag.
        Each("Start");
    }

    void BuildTable()
    {
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        // Size 25 on the 800-pixel-high screen gives 16 pixels a unit around pixel (240, 400):
        // Player1 at y -22.5 shows at pixel y 40, and Player2 at 22.5 at 760.
        camera.AddComponent<Camera>().orthographicSize = 25;
        camera.AddComponent<CompleteCameraController>();

        GameObject ball = Make("Ball", "Ball");
        ball.AddComponent<Rigidbody2D>();
        BallController ballController = ball.AddComponent<BallController>();
        // Each Text gets its own object, named owner.field, which is the name State prints and the
        // tests look up.
        ballController.scoreText = MakeText("Ball.scoreText");
        ballController.winText = MakeText("Ball.winText");
        ballController.goalText = MakeText("Ball.goalText");

        GameObject player1 = MakePiece("Player1", -22.5f, true);
        player1.AddComponent<SpriteRenderer>();
        Complete3PlayersController controller = player1.AddComponent<Complete3PlayersController>();
        controller.countText = MakeText("Player1.countText");
        controller.winText = MakeText("Player1.winText");
        controller.posText = MakeText("Player1.posText");
        controller.scoreText = MakeText("Player1.scoreText");
        MakePiece("Player2", 22.5f, false);

        Make("Flag1").AddComponent<SpriteRenderer>();
        Make("Flag2").AddComponent<SpriteRenderer>().enabled = false;
        Make("spot");
        Make("spotMove");
        Make("NetUp", "NetUp", 0, 25).AddComponent<Collider2D>();
        Make("NetDown", "NetDown", 0, -25).AddComponent<Collider2D>();
        foreach (string sound in new[] { "Goal", "Kick", "Bounce" })
            Make(sound, sound).AddComponent<AudioSource>();
        for (int i = 1; i <= 12; i++)
            Make("PickUp" + i, "PickUp", i - 6.5f, 10).AddComponent<Collider2D>();
    }

    static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0)
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y);
        return o;
    }

    static GameObject MakePiece(string name, float y, bool ringShown)
    {
        GameObject piece = Make(name, "Player", 0, y);
        // In each physics step Simulate multiplies the velocity by 1 / (1 + 2 × 0.02), about 0.96.
        piece.AddComponent<Rigidbody2D>().drag = 2;
        piece.AddComponent<LineRenderer>();
        GameObject ring = Make("ring");
        ring.transform.parent = piece.transform;
        ring.SetActive(ringShown);
        return piece;
    }

    static Text MakeText(string name) => Make(name).AddComponent<Text>();

    static void Each(string message)
    {
        // The list is copied so that a handler that makes objects cannot break the loop, and
        // activeSelf is read as each object comes up, so an object switched off earlier in the
        // same pass gets no message.
        foreach (GameObject o in SceneManager.objects.ToList())
            if (o.activeSelf)
                o.SendMessage(message);
    }

    // One frame: physics step, Update, LateUpdate; what was pressed is released after it, and a
    // scene asked for is loaded at its end.
    public void Frame()
    {
        // FixedUpdate comes before Simulate, so a velocity set there moves the body in this same
        // frame, and Update sees the new positions.
        Each("FixedUpdate");
        Physics2D.Simulate(Time.fixedDeltaTime);
        Each("Update");
        Each("LateUpdate");
        // Keys and Fire1 last one frame. A begun touch turns Stationary while touchCount stays 1,
        // so a held finger reports Began only once, until lift sets the count to 0.
        Input.keysDown.Clear();
        Input.buttonsDown.Clear();
        Input.touch.phase = TouchPhase.Stationary;
        if (SceneManager.requested != null)
            Load(SceneManager.requested);
    }

    // Carries out one command and answers with the state after it, or with one line that says
    // what is wrong.
    public string Run(string line)
    {
        // "place Ball 0 0 0 20" gives numbers [NaN, 0, 0, 0, 20]: a word that is not a number
        // becomes NaN but still counts, which is why place checks for lengths 3 and 5 and leaves
        // the first out of its NaN test.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, out float n) ? n : float.NaN).ToArray();
        string command = words.FirstOrDefault() ?? "";
        GameObject a = words.Length > 1 ? GameObject.Find(words[1]) : null;
        GameObject b = words.Length > 2 ? GameObject.Find(words[2]) : null;
        switch (command)
        {
            // The Menu object exists only in the menu scene; the frame after StartScene loads any
            // scene it asked for, so the answer already shows the new scene.
            case "menu" when words.Length == 2:
                MainMenu menu = GameObject.Find("Menu")?.GetComponent<MainMenu>();
                if (menu == null)
                    return "no menu in the scene " + scene;
                menu.StartScene(words[1]);
                Frame();
                break;
            case "click" when numbers.Length == 2 && !numbers.Contains(float.NaN):
                Input.touchSupported = false;
                Input.mousePosition = new Vector3(numbers[0], numbers[1]);
                Input.buttonsDown.Add("Fire1");
                Frame();
                break;
            case "tap" when numbers.Length == 2 && !numbers.Contains(float.NaN):
                Input.touchSupported = true;
                Input.touch = new Touch { position = new Vector2(numbers[0], numbers[1]), phase = TouchPhase.Began };
                Input.touchCount = 1;
                Frame();
                break;
            case "lift" when words.Length == 1:
                Input.touchSupported = true;
                Input.touchCount = 0;
                Frame();
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Input.keysDown.Add(key);
                Frame();
                break;
            // A count of 0 or less runs no frame but still answers with the state.
            case "frames" when words.Length == 2 && int.TryParse(words[1], out int count):
                for (int i = 0; i < count; i++)
                    Frame();
                break;
            // Contacts run no frame; the second object must carry a Collider2D, as the nets and
            // pickups do.
            case "trigger" when words.Length == 3:
                Collider2D collider = b?.GetComponent<Collider2D>();
                if (a == null || collider == null)
                    return "no such object, or no trigger on it: " + line;
                a.SendMessage("OnTriggerEnter2D", collider);
                break;
            case "collide" when words.Length == 3:
                if (a == null || b == null)
                    return "no such object: " + line;
                a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b });
                b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a });
                break;
            // Without a velocity a body is stopped. The z value is kept, and no frame runs.
            case "place" when a != null && (numbers.Length == 3 || numbers.Length == 5) && !numbers.Skip(1).Contains(float.NaN):
                a.transform.position = new Vector3(numbers[1], numbers[2], a.transform.position.z);
                Rigidbody2D body = a.GetComponent<Rigidbody2D>();
                if (body != null)
                    body.velocity = numbers.Length == 5 ? new Vector2(numbers[3], numbers[4]) : Vector2.zero;
                break;
            // Also reached when a case's guard fails, such as click with one number or a key name
            // that is not a KeyCode.
            default:
                return "unknown command or object: " + line;
        }
        return State();
    }

    // The scene, NumPlayers, every Text, the bodies, the camera, the flag and ring that show, and
    // the sounds and ads since the last command.
    public string State()
    {
        StringBuilder state = new StringBuilder($"scene {scene}, NumPlayers {PlayerPrefs.GetInt("NumPlayers")}\n");
        foreach (GameObject o in SceneManager.objects)
        {
            Text text = o.GetComponent<Text>();
            if (text != null)
                state.Append($"  {o.name}: {text.text.Replace("\n", " | ")}\n");
            Rigidbody2D body = o.GetComponent<Rigidbody2D>();
            if (body != null)
                state.Append($"  {o.name} at {(Vector2)o.transform.position}, velocity {body.velocity}\n");
            if (o.GetComponent<Camera>() != null)
                state.Append($"  camera at {o.transform.position}\n");
        }
        // The flags stay active and only their SpriteRenderer is switched, so Find reaches them. A
        // ring may be inactive, which Find would skip, so it is reached from its piece with
        // FindChild.
        if (scene != "MainMenu")
            state.Append("  flag shown: " + string.Join(", ", new[] { "Flag1", "Flag2" }.Where(f => GameObject.Find(f).GetComponent<SpriteRenderer>().enabled))
                + "; ring shown: " + string.Join(", ", new[] { "Player1", "Player2" }.Where(p => GameObject.Find(p).transform.FindChild("ring").gameObject.activeSelf)) + "\n");
        // Stub sounds play until stopped, so each sound is listed once and then stopped; the next
        // State shows only sounds started after this one.
        AudioSource[] sounds = SceneManager.objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null && s.isPlaying).ToArray();
        state.Append("  sounds: " + string.Join(", ", sounds.Select(s => s.tag)) + $"; ads shown: {Advertisement.shown - adsShown}");
        foreach (AudioSource sound in sounds)
            sound.Stop();
        adsShown = Advertisement.shown;
        return state.ToString();
    }
}
