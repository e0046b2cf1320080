// The start. It does the engine's part: builds each scene's content in code as the scene would
// hold it, runs the frames and carries out the commands typed on standard input.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
    public static void Main()
    {
        // Start builds the Shop and runs one frame before any input is read, so the first command
        // already sees awake, started objects; the loop ends when standard input ends and ReadLine
        // gives null.
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Run(line);
            // Run gives null for blank lines, comment lines, call, wait and axis, so only show,
            // objects, unknown commands and failures print anything.
            if (output != null)
            {
                Console.WriteLine(output);
            }
        }
    }

    /// <summary>
    /// A fresh world with the scenes registered and the Shop open.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.Register("Shop", Shop);
        Engine.Register("SelectMap", SelectMap);
        Engine.Register("Game", Game);
        SceneManager.LoadScene("Shop");
        Engine.Flush();
        Engine.Frame();
    }

    /// <summary>
    /// Carries out one command line and returns what it prints, or null.
    /// </summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so several spaces between words act as one; a blank line or a
        // first word starting with # is skipped as a comment.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return null;
        }
        try
        {
            switch (words[0])
            {
                case "call":
                    // The second word is Type.Method. The target is that type's component on the
                    // first live object, in list order, that has one. Every parameter is converted
                    // from the same third word, so a method without parameters needs no third word
                    // and one with two parameters gets the word twice.
                    string[] names = words[1].Split('.');
                    Component target = Engine.objects.Select(go => go.GetComponent(names[0])).First(c => c != null);
                    MethodInfo method = target.GetType().GetMethod(names[1]);
                    method.Invoke(target, method.GetParameters()
                        .Select(p => Convert.ChangeType(words[2], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                    // Flush carries out any destruction or scene load the call asked for, then one
                    // frame runs, so behaviours born from it get their Start before the next
                    // command.
                    Engine.Flush();
                    Engine.Frame();
                    return null;
                case "wait":
                    // Each frame is one Step of unscaled time, and frames run while more than half
                    // a step is left. For example, wait 0.1 leaves 0.1, 0.08, 0.06, 0.04 and 0.02
                    // above 0.01, so it runs 5 frames. Zero or a negative time runs none.
                    for (double t = double.Parse(words[1], CultureInfo.InvariantCulture); t > Engine.Step / 2; t -= Engine.Step)
                    {
                        Engine.Frame();
                    }
                    return null;
                case "axis":
                    // Every word between the command and the last one forms the axis name, so
                    // names with spaces work. The last word is the value, which GetAxis keeps
                    // returning until it is set again or the world is reset.
                    CrossPlatformInputManager.axes[string.Join(" ", words[1..^1])] = float.Parse(words[^1], CultureInfo.InvariantCulture);
                    return null;
                case "show":
                    return words[1] + " = " + Text(Show(words[1]));
                case "objects":
                    // Engine.Prefab removes prefabs from this list, so only scene objects and
                    // their copies appear here, one line each.
                    return string.Join("\n", Engine.objects.Select(go => go.name + " " + go.tag + " " + go.transform.position));
            }
            return "unknown command: " + words[0];
        }
        catch (Exception e)
        {
            // A missing word, a failed parse, a missing object or member, or an exception from a
            // frame all become one line here. Invoked methods wrap their exceptions in
            // TargetInvocationException, so the inner message is the one shown.
            return "cannot " + line.Trim() + ": " + (e.InnerException ?? e).Message;
        }
    }

    /// <summary>
    /// Follows a path: a live object's name or a component type, then components, fields,
    /// properties and list indexes.
    /// </summary>
    public static object Show(string path)
    {
        // The first step matches a component type on any live object before it matches an object
        // name, and First throws when neither is found. The cast to object lets ?? join a
        // Component with a GameObject.
        string[] steps = path.Split('.');
        object value = Engine.objects.Select(go => go.GetComponent(steps[0])).FirstOrDefault(c => c != null) ??
                       (object)Engine.objects.First(go => go.name == steps[0]);
        foreach (string step in steps.Skip(1))
        {
            // A step that names a component wins whenever the value is a GameObject or sits on
            // one. For example, Player.ArmyHealth.health finds no Player component, so it takes
            // the object named Player, then its ArmyHealth, then the health field.
            GameObject owner = value is Component c ? c.gameObject : value as GameObject;
            if (owner != null && owner.GetComponent(step) != null)
            {
                value = owner.GetComponent(step);
            }
            else if (int.TryParse(step, out int index))
            {
                value = ((IList)value)[index];
            }
            else
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                Type type = value.GetType();
                // Private members that a base class declares are not found through the derived
                // type, so the search climbs base types. It throws once it passes the root type
                // without finding a match.
                while (type.GetField(step, flags) == null && type.GetProperty(step, flags) == null)
                {
                    type = type.BaseType ?? throw new MissingMemberException(path, step);
                }
                // A field is preferred over a property of the same name. A field that holds null
                // gives null.
                value = type.GetField(step, flags)?.GetValue(value) ?? type.GetProperty(step, flags)?.GetValue(value);
            }
        }
        return value;
    }

    static string Text(object value)
    {
        // The second test uses UnityEngine.Object's own equality rather than the reference, so an
        // engine object that counts as null there also prints null.
        if (value == null || value is UnityEngine.Object o && o == null)
        {
            return "null";
        }
        // Engine objects print by name, so a field holding a sprite or a tank shows the asset's or
        // object's name.
        if (value is UnityEngine.Object named)
        {
            return named.name;
        }
        // A string is enumerable too and would otherwise print as a list of characters. Other
        // lists print recursively, for example [a, null] for an army with one dead slot.
        if (value is IEnumerable list && !(value is string))
        {
            return "[" + string.Join(", ", list.Cast<object>().Select(Text)) + "]";
        }
        // The invariant culture keeps the decimal point a dot, as in 0.5, whatever the machine's
        // locale.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The parent is set before the local position, so at is relative to the parent, or a world
    /// position when parent is null.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 at)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = at;
        return go;
    }

    /// <summary>
    /// An asset here is only a named object, which is enough for Text to print it and for
    /// components to hold it.
    /// </summary>
    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    /// <summary>
    /// As a prefab the shell is never updated, so it does not fly; only copies made from it move
    /// and hit.
    /// </summary>
    static GameObject Shell()
    {
        GameObject shell = new GameObject("Shell");
        shell.AddComponent<BulletScripts>();
        return Engine.Prefab(shell);
    }

    /// <summary>
    /// A tank's body: a 3 x 3 x 5 collider and its health.
    /// </summary>
    static GameObject Body(string name, string tag, Vector3 at, int health)
    {
        GameObject body = Make(name, null, at);
        body.tag = tag;
        body.AddComponent<Collider>().size = new Vector3(3, 3, 5);
        body.AddComponent<ArmyHealth>().health = health;
        return body;
    }

    static GameObject Tank(string name, TEAM team, int damage, int points, int health, GameObject shell, Vector3 at)
    {
        GameObject tank = Body(name, "Tank", at, health);
        Bot bot = tank.AddComponent<Bot>();
        bot.botTeam = team;
        bot.damage = damage;
        bot.points = points;
        bot.bulletPrefab = shell;
        // The chain Turret, Gun, Muzzle puts the muzzle 3 units ahead of the gun along local z,
        // and the turret 0.5 above the body's origin.
        bot.turret = Make("Turret", tank.transform, new Vector3(0, 0.5f, 0)).transform;
        bot.gun = Make("Gun", bot.turret, Vector3.zero).transform;
        bot.muzzlePoint = Make("Muzzle", bot.gun, new Vector3(0, 0, 3)).transform;
        // The engine updates only enabled behaviours, so the agent moves nothing until something
        // enables it.
        tank.AddComponent<NavMeshAgent>().enabled = false;
        tank.AddComponent<AudioSource>();
        Make("Label", tank.transform, new Vector3(0, 3, 0)).AddComponent<LookAt>();
        return tank;
    }

    static void Menu(Store store)
    {
        MenuController menu = new GameObject("Menu").AddComponent<MenuController>();
        menu.loadText = new GameObject("LoadText");
        menu.loadText.SetActive(false);
        // The Shop passes its Store and SelectMap passes null.
        menu.store = store;
    }

    static void Shop()
    {
        GameObject shell = Shell();
        GameController controller = new GameObject("GameController").AddComponent<GameController>();
        // The order of this array is the tank type: index 0, 1 or 2 is what typeBot holds. These
        // tanks, like the shell, become prefabs during the build, so Load never wakes them.
        controller.tankPrefabs = new[]
        {
            Engine.Prefab(Tank("Ally0", TEAM.TEAM_PLAYER, 10, 0, 60, shell, Vector3.zero)),
            Engine.Prefab(Tank("Ally1", TEAM.TEAM_PLAYER, 20, 0, 100, shell, Vector3.zero)),
            Engine.Prefab(Tank("Ally2", TEAM.TEAM_PLAYER, 30, 0, 150, shell, Vector3.zero))
        };
        new GameObject("AdsInit").AddComponent<AdsInit>().gameId = "1000001";
        Store store = new GameObject("Store").AddComponent<Store>();
        // Five army slots are made, while there are three tank sprites.
        store.armyImg = Enumerable.Range(0, 5).Select(i => new GameObject("Slot" + i).AddComponent<Image>()).ToArray();
        store.armySprite = new[] { Asset<Sprite>("Tank0"), Asset<Sprite>("Tank1"), Asset<Sprite>("Tank2") };
        store.emptySprite = Asset<Sprite>("Empty");
        store.btnPlay = new GameObject("Play").AddComponent<Button>();
        store.btnPlay.interactable = false;
        store.btnPlay.gameObject.AddComponent<ButtonScaling>();
        store.moneyTxt = new GameObject("Money").AddComponent<Text>();
        store.rewBtn = new GameObject("Reward").AddComponent<Button>();
        store.rewSeconds = new GameObject("RewardText").AddComponent<Text>();
        Menu(store);
    }

    static void SelectMap()
    {
        new GameObject("LoadGame").AddComponent<LoadGame>();
        Menu(null);
    }

    /// <summary>
    /// An inactive panel, then its buttons, which pop in one after another.
    /// </summary>
    static GameObject[] Panel(string name, Transform parent, params string[] buttons)
    {
        // made[0] is the panel and made[i + 1] is button i. The panel starts inactive, so Load
        // does not wake the buttons' behaviours; they wake when it is shown, and order i staggers
        // their entrance.
        GameObject[] made = new GameObject[buttons.Length + 1];
        made[0] = Make(name, parent, Vector3.zero);
        made[0].SetActive(false);
        for (int i = 0; i < buttons.Length; i++)
        {
            made[i + 1] = Make(buttons[i], made[0].transform, Vector3.zero);
            made[i + 1].AddComponent<Button>();
            made[i + 1].AddComponent<iTweenButton>().order = i;
        }
        return made;
    }

    static void Game()
    {
        GameObject shell = Shell();
        // The ground is a 5000 by 5000 slab, 2 thick, centred 1 below zero.
        Make("Ground", null, new Vector3(0, -1, 0)).AddComponent<Collider>().size = new Vector3(5000, 2, 5000);

        GameObject player = Body("Player", "Player", new Vector3(0, 1, 0), 100);
        PlayerTank tank = player.AddComponent<PlayerTank>();
        player.AddComponent<Rigidbody>();
        tank.clipEngine = new[] { Asset<AudioClip>("Idle"), Asset<AudioClip>("Drive") };
        // The engine sound starts on clip 0, the idle clip.
        player.AddComponent<AudioSource>().clip = tank.clipEngine[0];
        tank.delayShoot = 0.5f;
        tank.bullet = shell;
        // The gun sits 0.5 above the player's origin, and the shell point 3 ahead of it along
        // local z.
        tank.pointMuzzle = Make("Gun", player.transform, new Vector3(0, 0.5f, 0)).transform;
        tank.shellPoint = Make("ShellPoint", tank.pointMuzzle, new Vector3(0, 0, 3)).transform;
        tank.shootSource = tank.pointMuzzle.gameObject.AddComponent<AudioSource>();
        new GameObject("Move").AddComponent<MovingPlayer>();

        // The camera starts where RotateAround keeps it: 10 units behind and 1 above its point,
        // looking 2 degrees down over the tank.
        GameObject cam = Make("MainCamera", null, new Vector3(0, 3.35f, -9.99f));
        cam.tag = "MainCamera";
        cam.transform.localRotation = Quaternion.Euler(2, 0, 0);
        RotateAround orbit = cam.AddComponent<RotateAround>();
        orbit.distance = 10;
        orbit.speedX = 100;
        orbit.speedY = 50;
        orbit.rotY = 2;
        orbit.tankRotSpeed = 2;
        // CameraPoint is a child of the player, so the point the camera orbits follows the tank.
        orbit.point = Make("CameraPoint", player.transform, new Vector3(0, 1, 0)).transform;
        orbit.tank = player.transform;
        cam.AddComponent<RotateMuzzle>().muzzle = tank.pointMuzzle;
        CrosshairMove crosshair = cam.AddComponent<CrosshairMove>();
        crosshair.cam = cam.AddComponent<Camera>();
        crosshair.crosshair = Make("Crosshair", null, Vector3.zero).transform;
        crosshair.pointRay = cam.transform;

        UIController ui = new GameObject("UI").AddComponent<UIController>();
        ui.mainCanvas = new GameObject("MainCanvas").AddComponent<Canvas>();
        ui.pauseCanvas = new GameObject("PauseCanvas").AddComponent<Canvas>();
        ui.pauseCanvas.enabled = false;
        ui.pausePanel = Panel("PausePanel", ui.pauseCanvas.transform, "Resume", "Restart", "ReturnShop")[0];
        GameObject[] win = Panel("WinPanel", ui.pauseCanvas.transform, "RewardButton", "WinRestart", "WinShop");
        ui.winPanel = win[0];
        // win[1] is the panel's first button, RewardButton.
        ui.rewardBtn = win[1];
        ui.rewardTxt = Make("RewardText", win[0].transform, Vector3.zero).AddComponent<Text>();
        ui.losePanel = Panel("LosePanel", ui.pauseCanvas.transform, "LoseRestart", "LoseShop")[0];

        // The enemies are live scene objects, so GameController's scene-loaded handler finds them
        // as TEAM_ENEMY bots. Each is worth 50 points, so destroying all three adds 150 to
        // moneyInBattle and wins the battle.
        Tank("Enemy1", TEAM.TEAM_ENEMY, 10, 50, 60, shell, new Vector3(0, 1, 40));
        Tank("Enemy2", TEAM.TEAM_ENEMY, 10, 50, 60, shell, new Vector3(-20, 1, 50));
        Tank("Enemy3", TEAM.TEAM_ENEMY, 10, 50, 60, shell, new Vector3(20, 1, 50));
    }
}
