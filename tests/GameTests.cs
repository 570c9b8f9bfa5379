/*
 * Drives the menu and level scenes frame by frame through Host and Scenes, feeding simulated keys,
 * clicks and contacts, then checks the resulting game state. The helpers share static state: the
 * Host.Held key set and Time.timeScale, which Menu resets before each load. Level presses Play and
 * steps frames until a LaserManager exists, so level tests begin from a loaded arena. Contacts
 * arrive through SendMessage with hand-made colliders instead of physics. Output captures Console
 * text, and RoundEnd and Span read round results and beam ends.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game's tests, through the scenes that example/ builds; contacts come by SendMessage,
/// as the engine's physics would send them.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Steps Host.Frame round(seconds / step) times; with a step of 0.02, Run(0.5f) gives 25
    /// frames, so durations that aren't whole steps are rounded.
    /// </summary>
    static void Run(float seconds, float step = Scenes.Step)
    {
        for (int i = 0; i < Math.Round(seconds / step); i++)
            Host.Frame(step);
    }

    static MainMenu Menu()
    {
        // Keys held and a time scale left at 0 by a hit-stop test would otherwise carry into the
        // next test.
        Host.Held.Clear();
        Time.timeScale = 1f;
        return Scenes.LoadMenu();
    }

    static PlayerScript[] Level()
    {
        Menu().playButton.onClick.Invoke();
        // The level appears only after the menu's transition delay; the appearance of a
        // LaserManager marks it as loaded, and the 300-frame cap stops a failed load from looping
        // forever.
        for (int frame = 0; frame < 300 && Object.FindObjectOfType<LaserManager>() == null; frame++)
            Host.Frame(Scenes.Step);
        // Sorted by playerId, so index 0 is player 1, which RoundEnd's players[id - 1] relies on.
        return Object.FindObjectsOfType<PlayerScript>().OrderBy(p => p.playerId).ToArray();
    }

    /// <summary>
    /// Takes the first SwordScript among the player's children; its collider is what trigger
    /// messages carry.
    /// </summary>
    static Collider2D Sword(PlayerScript player) => player.GetComponentsInChildren<SwordScript>()[0].GetComponent<Collider2D>();

    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The finally block restores the console even if the action throws, so later output isn't
        // swallowed.
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void PlayResetsScoresFlashesAndLoadsTheLevelAfterTheDelay()
    {
        MainMenu menu = Menu();
        // A win is seeded so the empty assertion proves Play clears the scores.
        GameManager.Instance.playerWins[1] = 3;
        menu.playButton.onClick.Invoke();
        Assert.Empty(GameManager.Instance.playerWins);
        Assert.True(Object.FindObjectOfType<Image>().color.a > 0.9f);
        // 0.1 s short of the delay no players exist yet; the next 0.2 s passes it.
        Run(menu.transitionDelay - 0.1f);
        Assert.Empty(Object.FindObjectsOfType<PlayerScript>());
        Run(0.2f);
        Assert.Equal(4, Object.FindObjectsOfType<PlayerScript>().Length);
        // Unity's overloaded == reports the destroyed menu as null after the level load.
        Assert.True(menu == null);
    }

    [Fact]
    public void QuitQuitsTheApplication()
    {
        // Reset first because Host.QuitCalled is static and survives between tests.
        Host.QuitCalled = false;
        Menu().quitButton.onClick.Invoke();
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void MenuTextFloatsAndPulsesAndAMenuWithoutPlayLogsAndRuns()
    {
        // Hidden first so the later check shows the menu makes the cursor visible.
        Cursor.visible = false;
        TextMeshProUGUI title = Menu().GetComponentsInChildren<TextMeshProUGUI>()[1];
        (float y, float scale) = (title.rectTransform.anchoredPosition.y, title.transform.localScale.x);
        Run(0.5f);
        Assert.NotEqual(y, title.rectTransform.anchoredPosition.y);
        Assert.NotEqual(scale, title.transform.localScale.x);
        Assert.True(Cursor.visible);
        // A MainMenu with no buttons assigned must still run its frames and log the missing Play
        // button.
        string log = Output(() => { new GameObject("Bare menu").AddComponent<MainMenu>(); Run(0.1f); });
        Assert.Contains("Play button not assigned", log);
    }

    [Fact]
    public void HeldKeyThrustsDownToMaxSpeedAndReleasedKeysSpin()
    {
        PlayerScript[] players = Level();
        // The sprite is chosen by controlScheme, counted from 1, so scheme 1 gets player1Sprite.
        Assert.All(players, p => Assert.Same(new[] { p.player1Sprite, p.player2Sprite, p.player3Sprite, p.player4Sprite }[p.controlScheme - 1], p.GetComponent<SpriteRenderer>().sprite));
        // Lowered so one second of thrust reaches the cap.
        players[0].maxSpeed = 2f;
        Host.Held.Add(KeyCode.Space);
        Run(1f);
        Vector2 velocity = players[0].GetComponent<Rigidbody2D>().velocity, down = -players[0].transform.up;
        // Velocity points along the player's local down, scaled to the maxSpeed of 2.
        Assert.Equal(down.x * 2f, velocity.x, 3);
        Assert.Equal(down.y * 2f, velocity.y, 3);
        // The second player, whose key isn't held, is expected at 270 degrees after the same
        // second.
        Assert.Equal(270f, players[1].transform.rotation.eulerAngles.z, 1f);
        Host.Held.Clear();
        Run(0.5f);
        Assert.Equal(45f, players[0].transform.rotation.eulerAngles.z, 1f);
        // Reloads a level and thrusts for 7/30 s at the given step; comparing steps of 1/120 and
        // 1/30 within 0.25 checks that thrust doesn't depend on frame rate.
        float Speed(float step)
        {
            PlayerScript player = Level()[0];
            Host.Held.Add(KeyCode.Space);
            Run(7f / 30f, step);
            return player.GetComponent<Rigidbody2D>().velocity.magnitude;
        }
        Assert.Equal(Speed(1f / 120f), Speed(1f / 30f), 0.25f);
    }

    [Fact]
    public void PlayersThatCollidePushEachOtherApart()
    {
        PlayerScript[] players = Level();
        // Only the collider field is set, standing in for a physics contact from player 1 onto
        // player 2.
        players[0].gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = players[1].GetComponent<Collider2D>() });
        Vector2 push = players[1].GetComponent<Rigidbody2D>().velocity;
        Assert.Equal((players[0].pushForce, 0f), (push.x, push.y));
    }

    [Fact]
    public void LeavingTheBoundaryKillsAndHides()
    {
        PlayerScript[] players = Level();
        // A sword collider leaving is ignored; only the Boundary-tagged exit kills.
        players[3].gameObject.SendMessage("OnTriggerExit2D", Sword(players[0]));
        Assert.True(players[3].isAlive);
        players[3].gameObject.SendMessage("OnTriggerExit2D", Object.FindObjectsOfType<Collider2D>().Single(c => c.CompareTag("Boundary")));
        Assert.False(players[3].isAlive);
        Assert.False(players[3].GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ClashingSwordsKnockEachPlayerBackOnceWithSparksShakeAndHitStop()
    {
        PlayerScript[] players = Level();
        Transform camera = Object.FindObjectOfType<CameraShake>().transform;
        Vector3 rest = camera.localPosition;
        // Both swords get the message, as physics would report to each, yet each player is knocked
        // back once.
        Sword(players[0]).gameObject.SendMessage("OnTriggerEnter2D", Sword(players[1]));
        Sword(players[1]).gameObject.SendMessage("OnTriggerEnter2D", Sword(players[0]));
        float knockback = Sword(players[0]).GetComponent<SwordScript>().knockbackForce;
        Assert.All(players.Take(2), p => Assert.Equal(knockback, p.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
        // Exactly one particle system plays, so sparks fire once for the pair.
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.isPlaying);
        Assert.True((camera.localPosition - rest).magnitude > 0f);
        // Hit stop freezes time; the 0.2 s that follows sees the shake end and the time scale
        // return to 1.
        Assert.Equal(0f, Time.timeScale);
        Run(0.2f);
        Assert.Equal(0f, (camera.localPosition - rest).magnitude);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SwordKillsAnotherPlayersBodyButNotItsOwn()
    {
        PlayerScript[] players = Level();
        // A sword touching its own player's body must not kill.
        Sword(players[0]).gameObject.SendMessage("OnTriggerEnter2D", players[0].GetComponent<Collider2D>());
        Assert.True(players[0].isAlive);
        Sword(players[0]).gameObject.SendMessage("OnTriggerEnter2D", players[1].GetComponent<Collider2D>());
        Assert.False(players[1].isAlive);
        // A kill also triggers hit stop.
        Assert.Equal(0f, Time.timeScale);
    }

    static (Vector3 from, Vector3 to) Span(Transform beam)
    {
        // The beam is stretched along its local x by localScale.x, so its ends lie half that
        // length either side of its position along the rotated x axis.
        Vector3 half = beam.rotation * new Vector3(beam.localScale.x / 2f, 0f, 0f);
        return (beam.position - half, beam.position + half);
    }

    static bool Near(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-3f;

    [Fact]
    public void LaserWarnsAcrossASpanThenGrowsToTheTargetAndKills()
    {
        PlayerScript[] players = Level();
        LaserManager lasers = Object.FindObjectOfType<LaserManager>();
        // One frame lets the manager spawn its warning.
        Host.Frame(Scenes.Step);
        // The warning is the only sprite on the Hazards sorting layer.
        SpriteRenderer warning = Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.sortingLayerName == "Hazards");
        (Vector3 from, Vector3 to) = Span(warning.transform);
        Assert.Contains(lasers.firePoints, p => Near(p.position, from));
        Assert.Contains(lasers.targetPoints, p => Near(p.position, to));
        int frames = 0;
        // Counts frames until the warning is destroyed, capped at 200.
        for (; warning != null && frames < 200; frames++)
            Host.Frame(Scenes.Step);
        Assert.InRange(frames * Scenes.Step, lasers.warningDuration - 0.02f, lasers.warningDuration + 0.02f);
        GrowingLaser laser = Object.FindObjectOfType<GrowingLaser>();
        Run(laser.growTime / 2f);
        // Halfway through growTime the start stays at the fire point and the far end sits at the
        // midpoint, so growth is linear.
        Assert.True(Near(Span(laser.transform).from, from) && Near(Span(laser.transform).to, (from + to) / 2f));
        Run(laser.growTime / 2f);
        Assert.True(Near(Span(laser.transform).from, from) && Near(Span(laser.transform).to, to));
        string log = Output(() => laser.gameObject.SendMessage("OnTriggerEnter2D", players[0].GetComponent<Collider2D>()));
        Assert.Contains("Player 1 died (by laser: True)", log);
    }

    /// <summary>
    /// Loads a fresh level, kills the listed ids (from 1) with HandleDeath(false), steps one frame,
    /// and returns the winner text, or null when no panel is up.
    /// </summary>
    static string RoundEnd(params int[] dying)
    {
        PlayerScript[] players = Level();
        foreach (int id in dying)
            players[id - 1].HandleDeath(false);
        Host.Frame(Scenes.Step);
        return Object.FindObjectOfType<WinnerPanel>()?.winnerText.text;
    }

    [Fact]
    public void RoundEndsWithTheLastPlayerOrTeamOrATie()
    {
        // With players 2 and 4 alive, one from each side, the round goes on.
        Assert.Null(RoundEnd(1, 3));
        Assert.Equal("Player 4 Wins!", RoundEnd(1, 2, 3));
        Assert.Equal(4, GameManager.Instance.playerWins.Single(w => w.Value == 1).Key);
        // Players 3 and 4 form Team Red, so killing 1 and 2 ends the round for them.
        Assert.Equal("<color=red>Team Red</color> Wins!", RoundEnd(1, 2));
        // Killing a Team Red member after the panel shows keeps the Team Red result, and both
        // members are credited with one win.
        Object.FindObjectsOfType<PlayerScript>().Single(p => p.playerId == 3).HandleDeath(false);
        Host.Frame(Scenes.Step);
        Assert.Contains("Team Red", Object.FindObjectOfType<WinnerPanel>().winnerText.text);
        Assert.Equal(new[] { 3, 4 }, GameManager.Instance.playerWins.Where(w => w.Value == 1).Select(w => w.Key).OrderBy(k => k));
        // When all four die the round is a tie.
        Assert.Equal("It's a Tie!", RoundEnd(1, 2, 3, 4));
    }

    [Fact]
    public void RestartHidesThePanelClearsScoresAndReloadsTheLevel()
    {
        RoundEnd(1, 2, 3);
        WinnerPanel panel = Object.FindObjectOfType<WinnerPanel>();
        Host.Frame(Scenes.Step);
        panel.restartButton.onClick.Invoke();
        // The panel hides at once and is destroyed by the reload a frame later.
        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(GameManager.Instance.playerWins);
        Host.Frame(Scenes.Step);
        Assert.True(panel == null);
        Assert.Equal(4, Object.FindObjectsOfType<PlayerScript>().Count(p => p.isAlive));
    }

    [Fact]
    public void LavaScrollsATenthOfItsSpeedPerSecond()
    {
        Level();
        LavaScroll lava = Object.FindObjectOfType<LavaScroll>();
        Run(1f);
        // After one second the texture's x offset equals a tenth of scrollSpeed.
        Assert.Equal(lava.scrollSpeed / 10f, lava.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 4);
    }

    [Fact]
    public void DustPlaysWhenFastAndStopsWhenSlow()
    {
        PlayerScript player = Level()[0];
        ParticleSystem dust = player.GetComponent<ParticleSystem>();
        // A speed of 4 counts as fast and zero as slow.
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(4f, 0f);
        Host.Frame(Scenes.Step);
        Assert.True(dust.isPlaying);
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Host.Frame(Scenes.Step);
        Assert.False(dust.isPlaying);
    }

    [Fact]
    public void ScreenFlashFadesToClearAlarmPulsesUntilStoppedAndASecondOneGoes()
    {
        MainMenu menu = Menu();
        Image image = Object.FindObjectOfType<Image>();
        // The flash starts opaque and fades to fully clear within its 0.5 s.
        menu.FlashScreen(Color.black, 0.5f);
        Assert.True(image.color.a > 0.9f);
        Run(0.6f);
        Assert.Equal(0f, image.color.a);
        // The alarm is near opaque at half a second and near clear at one, until StopAlarm lets it
        // fade out.
        menu.screenFlash.StartAlarm(Color.black, 1f);
        Run(0.5f);
        Assert.True(image.color.a > 0.9f);
        Run(0.5f);
        Assert.True(image.color.a < 0.1f);
        menu.screenFlash.StopAlarm();
        Run(0.5f);
        Assert.Equal(0f, image.color.a);
        // A second ScreenFlash destroys itself within a frame.
        GameObject second = new GameObject("Second flash");
        second.AddComponent<ScreenFlash>();
        Host.Frame(Scenes.Step);
        Assert.True(second == null);
    }
}
