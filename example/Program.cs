// Plays the Unity host's part: builds the level as the scene would, turns typed commands into the
// Player Input actions, runs frames and prints the state.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Action = System.Action<UnityEngine.InputSystem.InputAction.CallbackContext>;
using Object = UnityEngine.Object;

/// <summary>
/// Static fields are shared with the tests, which import them through using static Program. Start
/// may be called again at any time, because PlayerLoop.Load marks every earlier object dead before
/// Level rebuilds the scene.
/// </summary>
public static class Program
{
    /// <summary>
    /// Level sets these each time the scene is built. When a restart reloads the scene, they are
    /// reset to the new objects, so Status always reads the live level.
    /// </summary>
    public static GameObject player, menu, win, plant, enemy, cam;
    public static BoxCollider2D floor;
    /// <summary>
    /// These are the handlers that Input invokes. jump is a multicast delegate that calls both the
    /// character and the start menu, so one press reaches both in that order.
    /// </summary>
    public static Action jump, move, fire;
    static GameManager manager;
    static SeedInfoBehaviour[] counters;

    public static void Main()
    {
        Start();
        System.Console.WriteLine(Status());
        // The loop reads until end of input. A line Run rejects prints the command list instead of
        // the state.
        for (string line; (line = System.Console.ReadLine()) != null;)
            System.Console.WriteLine(Run(line) ? Status() : "commands: move X | jump | shoot | restart | wait N");
    }

    public static void Start()
    {
        // Only scene index 0 exists, so Load(0) always builds Level.
        PlayerLoop.scenes = new() { Level };
        PlayerLoop.Load(0);
        // One frame runs straight away so every Start method has run before the first command.
        PlayerLoop.Frame();
    }

    public static bool Run(string line)
    {
        var w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        float n = 0;
        // A number counts only when there are exactly two words and the second parses in the
        // invariant culture. So "move" alone or "wait 1 2" falls through to the default case.
        bool number = w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out n);
        switch (w.FirstOrDefault())
        {
            // A zero move is sent as a release, which carries only a canceled phase with (0, 0).
            case "move" when number: Input(move, new Vector2(n, 0), n != 0); break;
            // Press and release go through in the same call, with no frame in between. Handlers
            // must therefore latch the press on started or performed rather than sample the button
            // in a later frame.
            case "jump": Input(jump, 1f, true); Input(jump, 0f, false); break;
            case "shoot": Input(fire, 1f, true); Input(fire, 0f, false); break;
            // One frame follows Restart so its effects show up in the printed state.
            case "restart": manager.Restart(); PlayerLoop.Frame(); break;
            // Fractional counts round up: "wait 2.5" runs frames for i = 0, 1 and 2, which is
            // three frames.
            case "wait" when number: for (int i = 0; i < n; i++) PlayerLoop.Frame(); break;
            default: return false;
        }
        return true;
    }

    // A press calls the bound methods with started then performed, a release with canceled.
    public static void Input(Action bound, object value, bool press)
    {
        // Both arrays hold the same value, so the handler sees it with each phase.
        var phases = press ? new[] { InputActionPhase.Started, InputActionPhase.Performed } : new[] { InputActionPhase.Canceled };
        foreach (var phase in phases) bound(new InputAction.CallbackContext(phase, value));
    }

    public static string Status()
    {
        // After the enemy is destroyed, its component converts to false. Status then reports
        // "gone" and a bar of 0.00 instead of reading stale fields.
        var e = enemy.GetComponent<EnemyController>();
        // Facing comes from the sign of the player's x scale, so the character is expected to
        // mirror itself by flipping localScale.x.
        return $"frame={Time.frameCount} player={P(player)} facing={(player.transform.localScale.x < 0 ? -1 : 1)}"
            + $" moving={player.GetComponent<Animator>().GetBool("isMoving")} seeds={string.Join(",", counters.Select(c => c.seedType + ":" + c.GetComponent<TextMeshProUGUI>().text))}"
            + $" plant={(plant.GetComponent<Animator>().GetBool("showPlant") ? "grown" : "waiting")} platform={(floor.enabled ? "solid" : "open")}"
            + $" hammers={Object.FindObjectsOfType<HammerBullet>().Length} enemy={(e ? e.life + "@" + P(enemy) : "gone")}"
            + $" bar={F(e ? e.lifeBar.localScale.x : 0)} flip={e && enemy.GetComponent<SpriteRenderer>().flipX}"
            + $" win={Shown(win)} menu={Shown(menu)} camera={P(cam)}";
    }

    /// <summary>
    /// Numbers use two decimals in the invariant culture, so 1 prints as "1.00" and -0.5 as
    /// "-0.50".
    /// </summary>
    static string F(float f) => f.ToString("0.00", CultureInfo.InvariantCulture);
    static string P(GameObject g) => F(g.transform.position.x) + "," + F(g.transform.position.y);
    static string Shown(GameObject g) => g.activeSelf ? "shown" : "hidden";

    static GameObject Obj(string name, float x, float y, string tag = "Untagged", GameObject parent = null)
    {
        // The parent is set before localPosition. This makes x and y offsets from the parent; the
        // parent setter keeps the world position of the new object at the origin, and then the
        // local position overwrites it.
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    // Adds a component with its fields set by name, as the inspector sets them.
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        // Arguments come as name and value pairs. Each name must be an instance field of T, public
        // or not, and each value must be assignable to that field, or reflection throws.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, fields[i + 1]);
        return c;
    }

    /// <summary>
    /// Each plant is a trigger box with a germination controller that shares the plant's own
    /// Animator. grown sets activeByDefault.
    /// </summary>
    static GameObject Plant(string name, float x, bool grown)
    {
        var g = Obj(name, x, 0.5f);
        Add<BoxCollider2D>(g, "isTrigger", true);
        Add<SeedGermingController>(g, "anim", Add<Animator>(g), "seedtype", SeedType.mushroom, "activeByDefault", grown);
        return g;
    }

    static void Level()
    {
        // The ground is the only object put on layer 8, so the player's groundLayerMask of 1 << 8
        // finds nothing else.
        Add<BoxCollider2D>(Obj("Ground", 10, -0.5f), "size", new Vector2(40, 1)).gameObject.layer = 8;
        Add<BoxCollider2D>(Obj("Restarter", 10, -20, "Restarter"), "size", new Vector2(200, 1), "isTrigger", true);
        var prefabs = Obj("Prefabs", 0, 0);
        // The inactive Prefabs parent keeps the hammer template out of every frame, since an
        // object is active only if all its parents are. A copy made elsewhere carries the hammer's
        // own active flag and so takes part.
        prefabs.SetActive(false);
        var hammer = Obj("Hammer", 0, 0, parent: prefabs);
        Add<Rigidbody2D>(hammer, "gravityScale", 0f);
        Add<CircleCollider2D>(hammer, "radius", 0.25f);
        Add<SpriteRenderer>(hammer);
        Add<HammerBullet>(hammer, "force", 500f);

        player = Obj("Player", 0, 0.5f);
        Add<BoxCollider2D>(player);
        Add<Rigidbody2D>(player);
        Add<SpriteRenderer>(player);
        var character = Add<CharacterController>(player, "anim", Add<Animator>(player), "speed", 5f, "jumpForce", 400f, "radius", 0.1f,
            "radiusCheck", Obj("GroundCheck", 0, -0.5f, parent: player).transform, "groundLayerMask", (LayerMask)(1 << 8), "forceBump", new Vector2(0, 600));
        var shooting = Add<ShootingController>(player, "bulletHammer", hammer, "hammerShootingOrigin", Obj("HammerOrigin", 0.8f, 0, parent: player).transform);

        cam = Obj("Camera", 0, 0.5f);
        // The camera's world position is set after Obj because Obj always uses z = 0. The camera
        // must sit at z = -10.
        cam.transform.position = new Vector3(0, 0.5f, -10);
        Add<CamFollower>(cam, "gameObjectToFollow", player.transform, "smoothTime", 0.3f);
        menu = Obj("StartMenu", 0, 0);
        var hide = Add<HideStartMenuGamePad>(menu);
        win = Obj("Win", 0, 0);
        win.SetActive(false);
        // The order of this array is the order of the seeds list in Status: platform, salum, then
        // mushroom.
        counters = new[] { SeedType.platform, SeedType.salum, SeedType.mushroom }.Select(t =>
        {
            var c = Obj("Counter", 0, 0);
            return Add<SeedInfoBehaviour>(c, "seedType", t, "sprSeed", Add<Image>(c), "valueSeedTxt", Add<TextMeshProUGUI>(c, "text", "0"));
        }).ToArray();
        manager = Add<GameManager>(Obj("GameManager", 0, 0), "seedInfoList", new List<SeedInfoBehaviour>(), "win", win);

        // Walking right from x = 0 passes two mushroom seeds and one salum seed.
        foreach (var (type, x) in new[] { (SeedType.mushroom, 3f), (SeedType.mushroom, 5f), (SeedType.salum, 6.5f) })
        {
            var seed = Obj("Seed", x, 0.5f, "seedItem");
            Add<SeedItem>(seed, "seedSprite", new SeedSprite { seedType = type, sprSeed = new Sprite() }, "spriteRenderer", Add<SpriteRenderer>(seed));
        }
        plant = Plant("Plant", -3, false);
        // The stem sits 2 units above the waiting plant. Its collider's enabled and isTrigger
        // state are what the planting tests check.
        Add<BoxCollider2D>(Obj("Stem", 0, 2, parent: plant), "size", new Vector2(1, 0.2f));
        Plant("Grown plant", -1.5f, true);

        var platform = Obj("Platform", 9, 1, "platform");
        Add<BoxCollider2D>(platform, "size", new Vector2(1, 2), "isTrigger", true);
        // The floor starts disabled, so PlayerLoop.Colliders skips it until something enables it,
        // which Status shows as "solid".
        floor = Add<BoxCollider2D>(Obj("Floor", 0, 2, parent: platform), "size", new Vector2(2, 0.2f), "enabled", false);
        Add<BoxCollider2D>(Obj("Bumper", -6, 0.25f, "Bumper"), "size", new Vector2(1, 0.5f));

        enemy = Obj("Enemy", 14, 0.5f, "Enemy");
        Add<BoxCollider2D>(enemy);
        Add<SpriteRenderer>(enemy);
        // The enemy patrols between x = 14 and x = 18 with 3 lives. Its life bar is a child, so
        // Status reads the bar's local x scale.
        Add<EnemyController>(enemy, "life", 3, "speedTime", 2f, "start", Obj("Start", 14, 0.5f).transform, "end", Obj("End", 18, 0.5f).transform,
            "lifeBar", Obj("LifeBar", 0, 1, parent: enemy).transform);

        // The actions are wired last, after every component they refer to exists.
        jump = character.Jump;
        jump += hide.Jump;
        move = character.Move;
        fire = shooting.Shoot;
    }
}
