// The host's part, as the engine would do it: builds the game's scene from the real classes of src/
// and runs it on typed commands. Runs on the engine stand-in in stubs/UnityEngine.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game
{
    /// <summary>
    /// Each command is a verb and its numeric arguments; Do matches the verb together with the
    /// count of arguments.
    /// </summary>
    public const string Usage = "commands: wait S | mouse X Y | press B | release B | scroll D | select N | gizmos | quit";
    public static readonly Color Red = new Color(1, 0.2f, 0.2f, 1), Blue = new Color(0.2f, 0.4f, 1, 1);
    public Camera camera;
    public Panel panel;
    public Agent[] agents;
    public PlayerSlot[] slots;
    public Tut[] hints;

    /// <summary>A new scene: 1024 x 512 pixels show x -8..8 and y -4..4, 64 pixels a unit.</summary>
    public static Game Build()
    {
        GameObject.ClearScene();
        // Copies the names into layers 8 to 11, so 8 is RedLines, 9 RedBalls, 10 BlueLines and 11
        // BlueBalls. These are the layer and ballLayer values that Counter gives red (8, 9) and
        // blue (10, 11).
        new[] { "RedLines", "RedBalls", "BlueLines", "BlueBalls" }.CopyTo(LayerMask.names, 8);
        var game = new Game();
        // Built inactive, so that every field is set before Awake, as the engine loads a scene.
        var root = new GameObject("Scene");
        root.SetActive(false);
        game.camera = Make("Camera", root, 0, 0, -10).AddComponent<Camera>();
        game.camera.orthographicSize = 4;
        game.camera.gameObject.AddComponent<CameraControls>();
        Make("EventSystem", root).AddComponent<EventSystem>();
        Make("Networkin", root).AddComponent<Networkin>().host = "localhost";
        game.panel = Make("Panel", root).AddComponent<Panel>();
        // Red starts with 10 points and its text at x 10, blue with 0 at x 120. The text sits at y
        // 480 to 504 and the toggle below it at 456 to 480, near the top of the 512-pixel screen.
        game.panel.numbs = new[] { Counter(game.panel, "Red", Red, 8, 10, 10), Counter(game.panel, "Blue", Blue, 10, 0, 120) };
        // Red is selected at the start; select N changes this later.
        game.panel.numbs[0].toggle.isOn = true;

        // As a prefab root it never runs or wakes. Only the clones made by Instantiate do, and
        // they get their own copies of the child sprite.
        var ball = new GameObject("Ball") { prefab = true };
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        ball.AddComponent<Bullet>().renderer = Sprite(ball, Color.white);
        // A's balls fly through the catcher in slot 1 and on to B, of the same colour.
        game.agents = new[] { Emitter(root, ball, Red, -6, 0, 90), Emitter(root, ball, Red, 1, 0, 0), Emitter(root, ball, Blue, -6, -3, 90) };
        // Slot 1 at (-2, 0) lies in the red row between emitters A and B. Slot 2 at (8, -3) lies
        // in the blue emitter's row at the right edge of the screen.
        game.slots = new[] { Slot(root, -2, 0), Slot(root, 8, -3) };

        var line = new GameObject("Line") { prefab = true };
        // The player draws with this template's LineRenderer. Components added to the template
        // after this point still belong to it, because it is a prefab and does not wake.
        Make("Player", root).AddComponent<Player>().baseLineRenderer = line.AddComponent<LineRenderer>();
        line.AddComponent<EdgeCollider2D>().edgeRadius = 0.2f;
        line.AddComponent<Line>();

        // The left hint goes after button 0 and the right one after button 1; only the left one
        // pulses.
        game.hints = new[] { Hint(root, "LeftHint", 0, -4), Hint(root, "RightHint", 1, 4) };
        game.hints[0].gameObject.AddComponent<Pulse>();
        // Wakes every object under the root: Awake, then OnEnable for enabled behaviours, in tree
        // order.
        root.SetActive(true);
        return game;
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the local values, so the next line places the object
        // relative to its parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static SpriteRenderer Sprite(GameObject parent, Color color)
    {
        var sprite = Make("Sprite", parent).AddComponent<SpriteRenderer>();
        sprite.color = color;
        return sprite;
    }

    static Panel.Numb Counter(Panel panel, string name, Color color, int layer, int score, float x)
    {
        var text = Make(name, panel.gameObject).AddComponent<TextMeshProUGUI>();
        text.screenRect = new Rect(x, 480, 100, 24);
        var toggle = Make("Toggle", text.gameObject).AddComponent<Toggle>();
        toggle.screenRect = new Rect(x, 456, 100, 24);
        // The blink stays off until scripts enable it, so the counter text shows steadily at
        // first.
        text.gameObject.AddComponent<Blink>().enabled = false;
        return new Panel.Numb { text = text, color = color, toggle = toggle, layer = layer, ballLayer = layer + 1, score = score };
    }

    static Agent Emitter(GameObject root, GameObject ball, Color color, float x, float y, float angle)
    {
        var agent = Make("Emitter", root, x, y).AddComponent<Agent>();
        agent.BulletPrefab = ball;
        agent.spewRate = 1;
        // The launch angle varies by plus or minus 1 degree around the given one. The test reads
        // 90 as a shot along +x.
        agent.startAngle = angle - 1;
        agent.endAngle = angle + 1;
        agent.forceMin = agent.forceMax = 250;
        Sprite(agent.gameObject, color).gameObject.AddComponent<CircleCollider2D>();
        return agent;
    }

    static PlayerSlot Slot(GameObject root, float x, float y)
    {
        var slot = Make("Slot", root, x, y).AddComponent<PlayerSlot>();
        // The slot's own collider is what a click lands on. The catcher child has a second
        // collider, which balls meet.
        slot.gameObject.AddComponent<CircleCollider2D>();
        slot.slot = Sprite(slot.gameObject, Color.white);
        slot.player = Make("Catcher", slot.gameObject).AddComponent<PlayerSprite>();
        slot.player.renderer = slot.player.gameObject.AddComponent<SpriteRenderer>();
        slot.player.gameObject.AddComponent<CircleCollider2D>();
        return slot;
    }

    static Tut Hint(GameObject root, string name, int button, float x)
    {
        var hint = Make(name, root, x, 3).AddComponent<Tut>();
        hint.disableOnMouseClick = true;
        hint.disableMouseClick = button;
        Sprite(hint.gameObject, Color.white);
        return hint;
    }

    public void Wait(float seconds)
    {
        // Runs round(seconds / 0.02) frames; for example, 0.7 s gives 35 frames, and zero or
        // negative seconds give none.
        for(int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            Time.RunFrame();
    }

    /// <summary>Runs one command; false when it is not one.</summary>
    public bool Do(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var n = new float[words.Length];
        // Each word after the first must parse as a float into n; a single word that does not
        // parse rejects the whole command.
        if(words.Length == 0 || words.Skip(1).Select((w, i) => float.TryParse(w, out n[i])).Contains(false))
            return false;
        // The key joins the verb with the number of arguments, so "mouse 384 256" becomes "mouse2"
        // and a wrong count reaches default.
        switch(words[0] + (words.Length - 1))
        {
            case "wait1":
                Wait(n[0]);
                break;
            case "mouse2":
                Input.mousePosition = new Vector3(n[0], n[1]);
                break;
            // Only buttons 0 to 2 are accepted. The frame that follows is needed, because press
            // and release are only noticed when the next frame compares them with the last one.
            case "press1" or "release1" when n[0] is 0 or 1 or 2:
                Input.mouseButtons[(int)n[0]] = words[0] == "press";
                Time.RunFrame();
                break;
            case "scroll1":
                Input.mouseScrollDelta = new Vector2(0, n[0]);
                Time.RunFrame();
                // The wheel delta lasts exactly one frame, so that a single scroll is not applied
                // again in later frames.
                Input.mouseScrollDelta = default;
                break;
            case "select1":
                for(int i = 0; i < panel.numbs.Length; i++)
                    panel.numbs[i].toggle.isOn = i == n[0] - 1;
                break;
            case "gizmos0":
                // Every running object has one Transform, so each object gets OnDrawGizmos exactly
                // once.
                foreach(var t in UnityEngine.Object.FindObjectsOfType<Transform>())
                    t.gameObject.SendMessage("OnDrawGizmos");
                break;
            default:
                return false;
        }
        return true;
    }

    public static float Length(Line line)
    {
        var renderer = line.GetComponent<LineRenderer>();
        var points = new Vector3[renderer.positionCount];
        renderer.GetPositions(points);
        return Player.Length(points);
    }

    /// <summary>What the screen shows.</summary>
    public string Show()
    {
        // The catcher shown is the one in the first slot whose catcher object is active.
        var catcher = slots.Select((s, i) => (s.player, i)).First(s => s.player.gameObject.activeSelf);
        return string.Join("\n",
            "counters: " + string.Join(", ", panel.numbs.Select(x => $"{x.text.name} {x.text.text} (alpha {x.text.color.a:F2})")),
            $"balls in flight: {UnityEngine.Object.FindObjectsOfType<Bullet>().Length}; lines: "
                + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Line>().Select(l => $"{panel.ByColor(l.color).text.name} {Length(l):F2}")),
            $"catcher: slot {catcher.i + 1}, scale {catcher.player.transform.localScale.x:F2}, tint {catcher.player.renderer.color}",
            "emitters' scale: " + string.Join(", ", agents.Select(a => a.GetComponentInChildren<SpriteRenderer>().transform.localScale.x.ToString("F2"))),
            $"camera: {camera.transform.localPosition}, size {camera.orthographicSize:F2}; hints: "
                + string.Join(", ", hints.Where(h => h).Select(h => $"{h.name} (alpha {h.GetComponentInChildren<SpriteRenderer>().color.a:F2})")));
    }
}
