// The start: does the host's part and no more. It builds the MainMenu and LaserLevel scenes as
// Unity's scene files would hold them, loads MainMenu, clicks Play and runs frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// A first argument that parses as an invariant-culture float sets how many seconds to run, and the
// remaining arguments are keys; otherwise every argument is a key. Example: "2.5 Space" runs 2.5 s
// holding Space, while "Space" alone runs the default 5 s.
float seconds = 5f;
string[] keys = args;
if (args.Length > 0 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float given))
{
    seconds = given;
    keys = args[1..];
}
foreach (string key in keys)
{
    // This TryParse is case-sensitive and also accepts numeric text. So "space" fails the parse
    // itself, and IsDefined is what rejects a number with no KeyCode member, such as "9".
    if (!Enum.TryParse(key, out KeyCode code) || !Enum.IsDefined(code))
    {
        Console.WriteLine($"Unknown key '{key}': the keys are {string.Join(", ", Enum.GetNames<KeyCode>())}.");
        // An unknown key ends the run with exit code 1 before any scene is built.
        return 1;
    }
    Host.Held.Add(code);
}

// Play is fired only after LoadMenu's two frames, so whatever listeners the menu's Start added are
// already on onClick.
Scenes.LoadMenu().playButton.onClick.Invoke();
// Each pass is one frame of Step seconds, so 5 seconds is about 300 frames. The loop ends early
// once Application.Quit has set QuitCalled.
for (float t = 0f; t < seconds && !Host.QuitCalled; t += Scenes.Step)
    Host.Frame(Scenes.Step);

// Ordering by playerId prints players 1 to 4 in turn, whatever order they were found in. Only
// players on active objects are found.
foreach (PlayerScript player in Object.FindObjectsOfType<PlayerScript>().OrderBy(p => p.playerId))
{
    // Assigning to a Vector2 drops z, and its ToString prints two decimals.
    Vector2 position = player.transform.position;
    Console.WriteLine($"Player {player.playerId}: position {position}, rotation {player.transform.rotation.eulerAngles.z:F0}, " +
        $"speed {player.GetComponent<Rigidbody2D>().velocity.magnitude:F2}, alive {player.isAlive}");
}
// Without includeInactive, the panel is found only once it has been set active, so the winner line
// prints only if a round ended.
WinnerPanel panel = Object.FindObjectOfType<WinnerPanel>();
if (panel != null)
    Console.WriteLine(panel.winnerText.text);
return 0;

/// <summary>The two scenes, registered with the stand-in by name. Sprites are blank placeholders.</summary>
public static class Scenes
{
    /// <summary>
    /// Frames of 1/60 s run against physics steps of 0.02 s. The first frame reaches 0.0167 s and
    /// steps no body; the second reaches 0.0333 s and steps once.
    /// </summary>
    public const float Step = 1f / 60f;

    /// <summary>
    /// Assigning by key overwrites, so calling this again, as every LoadMenu does, replaces the
    /// entries rather than adding to them.
    /// </summary>
    public static void Register()
    {
        Host.Scenes["MainMenu"] = MainMenuScene;
        Host.Scenes["LaserLevel"] = LaserLevelScene;
    }

    /// <summary>Loads MainMenu and runs the frames that build it and wire its buttons.</summary>
    public static MainMenu LoadMenu()
    {
        Register();
        // This only records the name; the scene is built at the end of the next frame.
        SceneManager.LoadScene("MainMenu");
        Host.Frame(Step); // builds the menu at the frame's end
        Host.Frame(Step); // its Start wires the buttons
        return Object.FindObjectOfType<MainMenu>();
    }

    static void MainMenuScene()
    {
        GameObject flash = new GameObject("ScreenFlash");
        ScreenFlash screenFlash = flash.AddComponent<ScreenFlash>();
        // Set looks the field up by name. A name that matches no private instance field makes
        // GetField return null, and SetValue then throws.
        Set(screenFlash, "flashImage", flash.AddComponent<Image>());

        MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        menu.playButton = new GameObject("PlayButton").AddComponent<Button>();
        menu.quitButton = new GameObject("QuitButton").AddComponent<Button>();
        menu.screenFlash = screenFlash;
        // Two titles, Title1 at y 120 and Title2 at y 60, both children of the menu object.
        for (int i = 0; i < 2; i++)
        {
            TextMeshProUGUI title = Child(menu.gameObject, "Title" + (i + 1)).AddComponent<TextMeshProUGUI>();
            title.rectTransform.anchoredPosition = new Vector2(0f, 120f - 60f * i);
        }

        // GameManager keeps itself across loads in its Awake, so it survives the switch to
        // LaserLevel, the only scene in its order.
        new GameObject("GameManager").AddComponent<GameManager>().sceneOrder = new[] { "LaserLevel" };
    }

    static void LaserLevelScene()
    {
        GameObject arena = new GameObject("Arena") { tag = "Boundary" };
        arena.AddComponent<Collider2D>().isTrigger = true;

        // Sparks is one inactive prefab, shared by all four swords.
        ParticleSystem sparks = Prefab("Sparks").AddComponent<ParticleSystem>();
        sparks.main.duration = 0.3f;
        sparks.main.startLifetime.constantMax = 0.2f;
        Sprite[] sprites = { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        for (int i = 0; i < 4; i++)
        {
            GameObject body = new GameObject("Player" + (i + 1));
            // i runs from 0 to 3, so players 1 to 4 start at (-3, 3), (3, 3), (-3, -3) and (3,
            // -3). The two Blue players start on top and the two Red ones below.
            body.transform.position = new Vector3(i % 2 == 0 ? -3f : 3f, i < 2 ? 3f : -3f, 0f);
            body.AddComponent<SpriteRenderer>();
            Rigidbody2D rb = body.AddComponent<Rigidbody2D>();
            body.AddComponent<Collider2D>();
            PlayerScript player = body.AddComponent<PlayerScript>();
            (player.player1Sprite, player.player2Sprite, player.player3Sprite, player.player4Sprite) = (sprites[0], sprites[1], sprites[2], sprites[3]);
            // playerId and controlScheme are both 1 to 4.
            player.controlScheme = player.playerId = i + 1;
            player.team = i < 2 ? PlayerScript.Team.Blue : PlayerScript.Team.Red;
            ParticleController dust = body.AddComponent<ParticleController>();
            // The dust controller's private rb and movementParticle fields point at this body's
            // own Rigidbody2D and ParticleSystem.
            Set(dust, "rb", rb);
            Set(dust, "movementParticle", body.AddComponent<ParticleSystem>());

            GameObject sword = Child(body, "Sword");
            sword.tag = "Sword";
            // As a child, the sword keeps this offset in the body's frame, so it moves and turns
            // with the body.
            sword.transform.localPosition = new Vector3(0f, -0.8f, 0f);
            sword.AddComponent<Collider2D>().isTrigger = true;
            sword.AddComponent<SwordScript>().sparkParticleSystem = sparks;
        }

        LaserManager lasers = new GameObject("LaserManager").AddComponent<LaserManager>();
        // Fire points sit at the four corners (±9, ±5), and target points lie on the top and
        // bottom edges at x ±5. Each array keeps the order given.
        lasers.firePoints = Points(lasers.gameObject, ("TopLeft", -9f, 5f), ("TopRight", 9f, 5f), ("BottomLeft", -9f, -5f), ("BottomRight", 9f, -5f));
        lasers.targetPoints = Points(lasers.gameObject, ("TopStart", -5f, 5f), ("TopEnd", 5f, 5f), ("BottomStart", -5f, -5f), ("BottomEnd", 5f, -5f));
        lasers.warningPrefab = Prefab("LaserWarning");
        lasers.warningPrefab.AddComponent<SpriteRenderer>().sprite = new Sprite();
        lasers.laserPrefab = Prefab("Laser");
        lasers.laserPrefab.AddComponent<SpriteRenderer>().sprite = new Sprite();
        lasers.laserPrefab.AddComponent<GrowingLaser>();
        lasers.laserPrefab.AddComponent<Collider2D>().isTrigger = true;

        GameObject lava = new GameObject("Lava");
        lava.AddComponent<SpriteRenderer>().material = new Material();
        lava.AddComponent<LavaScroll>().scrollSpeed = 0.5f;

        new GameObject("Main Camera").AddComponent<CameraShake>().transform.position = new Vector3(0f, 0f, -10f);
        new GameObject("HitStop").AddComponent<HitStop>();

        WinnerPanel panel = new GameObject("WinnerPanel").AddComponent<WinnerPanel>();
        panel.winnerText = Child(panel.gameObject, "WinnerText").AddComponent<TextMeshProUGUI>();
        panel.restartButton = Child(panel.gameObject, "RestartButton").AddComponent<Button>();
        // The panel starts inactive; GameManager takes an active panel to mean the round is over.
        panel.gameObject.SetActive(false);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // Setting parent also adds the child to the parent's children, which Clone and Kill walk.
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>A prefab is an object the scene holds inactive, for Instantiate to clone.</summary>
    static GameObject Prefab(string name)
    {
        // Being inactive keeps the prefab out of Awake, Update and FindObjectsOfType until
        // Instantiate makes an active clone of it.
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    static Transform[] Points(GameObject parent, params (string name, float x, float y)[] points) =>
        points.Select(p =>
        {
            Transform point = Child(parent, p.name).transform;
            point.localPosition = new Vector3(p.x, p.y, 0f);
            return point;
        }).ToArray();

    /// <summary>Sets a serialized private field, as the scene file sets it.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
