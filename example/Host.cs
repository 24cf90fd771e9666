// Plays the engine's part: runs the frames, hands the player's keys and clicks to the scripts,
// and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the game's scripts in fixed frames of 1/60 s through Engine.Frame, optionally paced to
/// wall-clock time, and turns the player's text commands into key, click and drag input. Start must
/// be called first: it gives Engine the scene names and Scenes.Build, then loads scene 0. Execute
/// splits a command, sets keys or the mouse in the shared Input state, advances frames with Frame
/// or Run, and releases what it pressed before it returns. Screen then reads the loaded scene's
/// objects back as text.
/// </summary>
public static class Host
{
    public const float FrameTime = 1 / 60f;
    public static bool realTime;
    /// <summary>
    /// Measures wall-clock time; it is only read when realTime is set.
    /// </summary>
    static Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Clock time in seconds at which the next frame is due when pacing in real time.
    /// </summary>
    static double nextFrame;

    // Loads the first scene, as the engine does when the game starts.
    public static void Start()
    {
        Engine.levels = new List<string> { "menu", "select1", "main" };
        Engine.buildScene = Scenes.Build;
        Application.LoadLevel(0);
        // Two frames run before returning, so the loaded scene has been stepped before Screen is
        // first read.
        Frame();
        Frame();
    }

    public static void Frame()
    {
        if (realTime)
        {
            // Max moves the schedule up to the present when frames ran late, so no extra frames
            // run to catch up. Due at 1.000 s with the clock at 1.100 s gives 1.100 and no sleep.
            // The clock at 0.990 s gives 1.0167 and a 26 ms wait.
            nextFrame = Math.Max(nextFrame + FrameTime, clock.Elapsed.TotalSeconds);
            // Milliseconds are truncated, so a 16.7 ms gap sleeps 16 ms.
            int wait = (int)((nextFrame - clock.Elapsed.TotalSeconds) * 1000);
            if (wait > 0)
                Thread.Sleep(wait);
        }
        Engine.Frame(FrameTime);
    }

    public static void Run(float seconds)
    {
        // Runs round(seconds × 60) frames, e.g. 0.35 s gives 21 and 0.5 s gives 30, and stops
        // early once a script sets Engine.quit.
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.quit; i++)
            Frame();
    }

    static KeyCode Key(string name)
    {
        switch (name.ToLowerInvariant())
        {
            case "up": return KeyCode.UpArrow;
            case "down": return KeyCode.DownArrow;
            case "esc": return KeyCode.Escape;
            // Digits map by their offset from Alpha1: "3" gives Alpha1 + 2.
            case "1": case "2": case "3": return KeyCode.Alpha1 + (name[0] - '1');
            // Any other name must be a KeyCode member name, in any case. An unknown one makes
            // Enum.Parse throw ArgumentException, which Program prints.
            default: return Enum.Parse<KeyCode>(name, true);
        }
    }

    static void Keys(IEnumerable<string> names, bool down)
    {
        // All names are read before any key goes down, so a misspelt one leaves none held.
        foreach (KeyCode k in names.Select(Key).ToList())
            Input.Set(k, down);
    }

    static GameObject Find(string name, int n)
    {
        // Matches the name as given or with the "(Clone)" suffix, among objects active in the
        // hierarchy. n counts from 1 in Engine.objects order. An n of 0, a negative n or too few
        // matches gives null and so the exception.
        return Engine.objects.Where(o => (o.name == name || o.name == name + "(Clone)") && o.activeInHierarchy).ElementAtOrDefault(n - 1)
            ?? throw new ArgumentException("nothing to click called " + name);
    }

    // The mouse moves to (x, y) and its button goes down for a frame.
    static void Press(Vector3 at)
    {
        Input.mousePosition = at;
        // Button 0 is held through one frame, then released; the mouse stays at the point.
        Input.Set(0, true);
        Frame();
        Input.Set(0, false);
    }

    public static void Click(string name, int n = 1)
    {
        GameObject target = Find(name, n);
        Press(target.transform.position);
        // A skill switch's click is handed on by its UI button, as the scene wires it.
        if (target.GetComponent<PerkSwitch>() is PerkSwitch ps)
            ps.perks.setPerk(ps);
        // Likewise, a skill-mode control is told to move to its next mode.
        if (target.GetComponent<PerkControl>() is PerkControl pc)
            pc.perks.increaseSkillMode();
        // Half a second, 30 frames, passes before the command ends.
        Run(0.5f);
    }

    public static void Drag(string name, float fraction)
    {
        // Only the first active match is dragged, and it must carry a UISlider.
        UISlider slider = Find(name, 1).GetComponent<UISlider>();
        Vector3 at = slider.transform.position;
        Press(at);
        // The button goes down again after Press released it, so it stays held while the mouse
        // moves and for 0.2 s after.
        Input.Set(0, true);
        // Takes the slider's position as the point of its current value, so at.x − value ×
        // distance is where 0 lies, and fraction × distance is added to that. With at.x 3, value
        // 0.5, distance 4 and fraction 1, the mouse goes to 5.
        Input.mousePosition = new Vector3(at.x - slider.value * slider.distance + fraction * slider.distance, at.y);
        Run(0.2f);
        Input.Set(0, false);
        Run(0.2f);
    }

    // Carries out one of the player's commands; false when the game is to end.
    public static bool Execute(string line)
    {
        // Empty words are dropped, so a blank or all-space line changes nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return true;
        string[] rest = w.Skip(1).ToArray();
        switch (w[0].ToLowerInvariant())
        {
            case "press":
                // Keys are down for exactly one frame, then up, then 0.35 s runs.
                Keys(rest, true);
                Frame();
                Keys(rest, false);
                Run(0.35f);
                break;
            case "hold":
                // The last word is the hold time in seconds and the rest are keys: "hold up 1.5"
                // holds Up for 90 frames. With nothing after "hold", Last throws.
                Keys(rest.SkipLast(1), true);
                Run(Number(rest.Last()));
                Keys(rest.SkipLast(1), false);
                Frame();
                break;
            case "click":
                // An optional second word picks the nth active object of that name.
                Click(rest[0], rest.Length > 1 ? int.Parse(rest[1]) : 1);
                break;
            case "drag":
                Drag(rest[0], Number(rest[1]));
                break;
            case "wait":
                Run(Number(rest[0]));
                break;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command " + w[0]);
        }
        // After any command, a script setting Engine.quit also ends the game.
        return !Engine.quit;
    }

    /// <summary>
    /// Invariant culture, so "0.5" reads with a dot whatever the machine's locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static T Tagged<T>(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponent<T>(); }

    /// <summary>
    /// A section counts as open when the button's child at that index is itself active. Scenes puts
    /// Local, OptionsPanel and BriraviaText at index 1 under Play, Options and Briravia.
    /// </summary>
    static string Open(string button, int child) { return GameObject.Find(button).transform.GetChild(child).gameObject.activeSelf ? "open" : "closed"; }

    /// <summary>
    /// Gives the index of the face whose sprite array is the very array the hat uses (reference
    /// equality), or -1 when none is.
    /// </summary>
    static string Hat(ItemCont ic, HatAnimation h) { return "hat " + Array.FindIndex(ic.faces, f => f.sprites == h.sprites); }

    /// <summary>
    /// Skill numbers index Scenes.skillNames, so [0, 3] prints "[damage, regeneration]".
    /// </summary>
    static string Skills(List<int> perks) { return "[" + string.Join(", ", perks.Select(p => Scenes.skillNames[p])) + "]"; }

    /// <summary>
    /// The bar's x scale as a whole percentage: 0.75 prints "75".
    /// </summary>
    static string Bar(BarScaler b) { return (b.transform.localScale.x * 100).ToString("0"); }

    // What the screen shows of what the jobs change.
    public static string Screen()
    {
        var s = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
        foreach (string label in GUILayout.labels)
            s.Append(label + "\n");
        if (Application.loadedLevelName == "menu")
        {
            s.Append("Play " + Open("Play", 1) + ", Options " + Open("Options", 1) + ", Briravia " + Open("Briravia", 1) + "\n");
            s.Append("effects volume " + PlayerPrefs.GetFloat("audioVolume").ToString("0.00") + ", music volume " + PlayerPrefs.GetFloat("musicVolume").ToString("0.00") + "\n");
        }
        else if (Application.loadedLevelName == "select1")
        {
            var cs = Tagged<CharSettings>("CharSelect");
            s.Append("P1 colour " + cs.p1.color + ", " + Hat(cs.itemCont, cs.hat1) + " | P2 colour " + cs.p2.color + ", " + Hat(cs.itemCont, cs.hat2) + "\n");
        }
        if (GameObject.Find("PlayerPerks") is GameObject go)
        {
            var pp = go.GetComponent<PlayerPerks>();
            // skillMode 0, 1 and 2 print none, manual and random.
            s.Append("skills " + new[] { "none", "manual", "random" }[pp.skillMode] + ": P1 " + Skills(pp.player1Perks) + ", P2 " + Skills(pp.player2Perks) + "\n");
        }
        if (Application.loadedLevelName == "main")
        {
            var gs = Tagged<GameServer>("GameController");
            var gc = Tagged<GameClient>("GameController");
            var ui = Tagged<UIServer>("UIServer");
            var bell = Tagged<CounterCont>("CounterCont");
            bool offline = NetworkHandler.instance.playOffline;
            // Offline play reads GameServer's timer and score, online play GameClient's. Nothing
            // prints once the countdown reaches zero.
            float countdown = offline ? gs.startTimer : gc.startTimer;
            if (countdown > 0)
                s.Append("round starts in " + countdown.ToString("0.0") + " s\n");
            s.Append("P1 health " + Bar(ui.hp1) + " stamina " + Bar(ui.stamina1) + " " + bell.p1.comboCounter.text + " " + bell.p1.mainText.text + "\n");
            s.Append("P2 health " + Bar(ui.hp2) + " stamina " + Bar(ui.stamina2) + " " + bell.p2.comboCounter.text + " " + bell.p2.mainText.text + "\n");
            s.Append("trophies " + ui.trophies1.Count(t => t.gameObject.activeSelf) + " - " + ui.trophies2.Count(t => t.gameObject.activeSelf));
            s.Append(", score " + (offline ? gs.score1 + " - " + gs.score2 : gc.score1 + " - " + gc.score2) + "\n");
            var ic = gs.GetComponent<ItemCont>();
            // Child 1 of each fighter is the hat, after the shadow at child 0, as Scenes.Fighter
            // builds them.
            s.Append("P1 colour " + gs.player1.GetComponent<SpriteRenderer>().color + ", " + Hat(ic, gs.player1.GetChild(1).GetComponent<HatAnimation>()));
            s.Append(" | P2 colour " + gs.player2.GetComponent<SpriteRenderer>().color + ", " + Hat(ic, gs.player2.GetChild(1).GetComponent<HatAnimation>()) + "\n");
        }
        return s.ToString();
    }
}
