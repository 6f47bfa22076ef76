// The builders of the two scenes: their objects, inspector values and button wiring, as the
// scene files would hold them. Art is left blank: sprites are empty placeholders.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the menu and game scenes in code: every object, inspector value and button listener is
/// set up here. The names given to objects are what the console commands match and what the screen
/// shows.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Program.Main calls Register and then loads the scene named "menu", so these names must
        // match the ones passed to Engine.Load.
        Engine.Register("menu", BuildMenu);
        Engine.Register("game", BuildGame);
    }

    /// <summary>
    /// A null parent leaves the object at the root. An inactive object keeps the components later
    /// added to it out of Engine.Active, which is how hidden screens and templates stay off the
    /// screen listing.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true, bool ui = false)
    {
        // UI objects get a RectTransform from the start, so callers can cast their transform to
        // RectTransform.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true)
    {
        return Make(name, parent, active, true);
    }

    /// <summary>
    /// Commands.Screen prints each active Text as "name: text", so the name chosen here is the
    /// label the console shows.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The name is the one the click command looks up among active buttons. Its FirstOrDefault
    /// takes the first match, so buttons that can be active together need distinct names; this is
    /// why the win screen uses WinRestart and the game menu uses Restart.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        var button = UI(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void BuildMenu()
    {
        var menu = new GameObject("Menu").AddComponent<MenuController>();
        var canvas = UI("Canvas", null).transform;

        // The inactive Prefabs parent holds the level-button and block templates, so they never
        // show up as clickable buttons themselves.
        var prefabs = Make("Prefabs", null, false).transform;
        var button = UI("LevelButton", prefabs);
        button.AddComponent<Image>();
        // A level's button is locked until OpenLevels opens it.
        button.AddComponent<Button>().interactable = false;
        menu.PrefabBtn = button.AddComponent<LvlButton>();
        Label("Label", button.transform);
        menu.PrefabBtn.imageLock = UI("Lock", button.transform).AddComponent<Image>();
        menu.PrefabBlock = UI("Block", prefabs).AddComponent<GridLayoutGroup>();
        menu.PrefabBlock.cellSize = new Vector2(120, 120);
        menu.PrefabBlock.constraintCount = 5;
        menu.lvl_opened = new Sprite { name = "lvl_opened" };
        menu.lvl_completed = new Sprite { name = "lvl_completed" };
        menu.lvl_close = new Sprite { name = "lvl_close" };

        var main_menu = UI("MainMenu", canvas);
        // The level list starts hidden. Only the Play listener shows it, and only the Back
        // listener returns to the main menu.
        var levels = UI("LevelsContainer", canvas, false);
        menu.MainMenu = main_menu;
        menu.LevelsContainer = levels;
        levels.AddComponent<ScrollRect>();
        menu.Scroll = (RectTransform)UI("Scroll", levels.transform).transform;
        menu.Levels = (RectTransform)UI("Levels", menu.Scroll).transform;
        // Each cell is 600 wide with 40 of spacing, so one page is 640. The strip therefore starts
        // exactly one page to the left.
        menu.Levels.anchoredPosition = new Vector2(-640, 0);
        var strip = menu.Levels.gameObject.AddComponent<GridLayoutGroup>();
        strip.cellSize = new Vector2(600, 400);
        strip.spacing = new Vector2(40, 0);
        // Swipe is called with +1 for forward and -1 for back.
        menu.Forw = Btn("Forw", levels.transform, () => menu.Swipe(1));
        menu.Prew = Btn("Prew", levels.transform, () => menu.Swipe(-1));
        Btn("Back", levels.transform, () => { levels.SetActive(false); main_menu.SetActive(true); });

        menu.Loading = UI("Loading", canvas, false);
        menu.ProgressBar = UI("LoadingBar", menu.Loading.transform).AddComponent<Slider>();

        Label("Title", main_menu.transform, "Main menu");
        Btn("Play", main_menu.transform, () => { main_menu.SetActive(false); levels.SetActive(true); menu.StopRect(); });
        Btn("Survival", main_menu.transform, menu.LoadSurvive);
        Btn("OpenAll", main_menu.transform, menu.OpenAllLevels);
        Btn("Clear", main_menu.transform, menu.ClearData);
        Btn("Quit", main_menu.transform, menu.Quit);
        Btn("Rate", main_menu.transform, () => URLsManager.instance.OpenGameURL());
        Btn("MoreGames", main_menu.transform, () => URLsManager.instance.OpenFreeGamesURL());

        // The Rate and MoreGames listeners read URLsManager.instance only when clicked, so it is
        // enough that the manager exists by then, even though it is created after them.
        var urls = new GameObject("URLs").AddComponent<URLsManager>();
        urls.gameURL = "https://example.com/rate";
        urls.freeGamesURL = "https://example.com/more-games";
    }

    /// <summary>
    /// The mission text is read once per process and reused. Each call to Missions wraps it in a
    /// new TextAsset, so rebuilding the game scene does not read the resource again.
    /// </summary>
    static string missions;

    static TextAsset Missions()
    {
        if (missions == null)
        {
            // The text comes from the assembly's embedded resource named Missions.txt.
            using (var reader = new StreamReader(typeof(Scenes).Assembly.GetManifestResourceStream("Missions.txt")))
                missions = reader.ReadToEnd();
        }
        return new TextAsset { text = missions };
    }

    /// <summary>
    /// Builds one NPC with a single task key. A bot's key is also its MonoPull group, which is why
    /// callers pass the group name. NPCs are inactive by default so that pooled copies wait until
    /// popped.
    /// </summary>
    static NPCBehaviour Npc(string name, Transform parent, string key, float health, int reward, float reach, bool active = false)
    {
        var go = Make(name, parent, active);
        var npc = go.AddComponent<NPCBehaviour>();
        npc.task_keys = new List<string> { key };
        npc.max_health = health;
        npc.reward = reward;
        npc.InteractableTrigger = go.AddComponent<SphereCollider>();
        // This radius is also the distance within which cr_Battle hits the player once a second.
        npc.InteractableTrigger.radius = reach;
        var bar = Make("HealthBar", go.transform).AddComponent<HealthIndicator>();
        bar.sr_fill = Make("Fill", bar.transform).AddComponent<SpriteRenderer>();
        bar.sr_back = Make("Back", bar.transform).AddComponent<SpriteRenderer>();
        bar.anim_time = 0.5f;
        npc.health_indicator = bar;
        return npc;
    }

    /// <summary>
    /// The map: the player starts at (0, 0), Point_N stands at (10 N, 30), apples lie near
    /// (-6, 6), carrots near (6, 6), the water barrel at (0, -10) and the cliff at (0, -40).
    /// </summary>
    static void BuildGame()
    {
        // Wires every game-scene reference onto MainConroller and its controllers.
        var main = new GameObject("Main").AddComponent<MainConroller>();
        main.winDelay = 1;
        var canvas = UI("Canvas", null).transform;
        var hud = UI("HUD", canvas).transform;
        main.gold = Label("Gold", hud);
        main.MCR = UI("Stick", hud).AddComponent<UnityStandardAssets.CrossPlatformInput.MobileControlRig>();
        // PlayerStats indexes indicators by (int)StatType, so this order must stay health, energy,
        // hunger, water.
        var indicators = new[] { "Health", "Energy", "Hunger", "Water" }.Select(name =>
        {
            var gauge = UI(name, hud).AddComponent<Indicator>();
            gauge.fill = UI(name + "Fill", gauge.transform).AddComponent<Image>();
            gauge.anim = gauge.gameObject.AddComponent<Animator>();
            return gauge;
        }).ToArray();

        var player_object = new GameObject("Player") { tag = "Player" };
        player_object.AddComponent<Collider>();
        var player = main.player = player_object.AddComponent<PlayerController>();
        player.step_sound = player_object.AddComponent<AudioSource>();
        player.Stats = new PlayerController.PlayerStats { indicators = indicators };
        player.camera = Make("Camera", player.transform).AddComponent<Camera>();
        player.camera.transform.position = new Vector3(0, 10, -10);
        var reach = Make("Reach", player.transform);
        // The reach sphere of radius 4 sits on the same object as the searcher that
        // PlayerController.Init gives its add and remove callbacks to.
        reach.AddComponent<SphereCollider>().radius = 4;
        player.searcher = reach.AddComponent<InterractableSercher>();
        Btn("Attack", hud, player.Attack);
        Btn("Eat", hud, player.Eat);

        // Each child of the pool is a group named after a key: Popup, rabbit, deer and wolf. Each
        // group holds three inactive copies.
        main.pull = new GameObject("Pool").AddComponent<MonoPull>();
        var popups = Make("Popup", main.pull.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            var popup = Make("Popup", popups, false).AddComponent<InGamePopup>();
            popup.text = popup.gameObject.AddComponent<TextMesh>();
            popup.gameObject.AddComponent<MeshRenderer>();
            popup.TTL = 2;
            popup.speed = 1;
        }
        // Each entry is name, health, reward and reach. With the player's damage of 10, a rabbit
        // with 10 health dies in one Attack, and a wolf with 30 health dies in three.
        foreach (var bot in new[] { ("rabbit", 10f, 10, 1f), ("deer", 20f, 20, 2f), ("wolf", 30f, 30, 4f) })
        {
            var group = Make(bot.Item1, main.pull.transform).transform;
            for (int i = 0; i < 3; i++)
            {
                var npc = Npc(bot.Item1, group, bot.Item1, bot.Item2, bot.Item3, bot.Item4);
                // Only wolves fight back.
                if (bot.Item1 == "wolf") npc.gameObject.AddComponent<NPCAutoBattleRange>().agrro_range_sqr = 100;
            }
        }
        main.spawn_controller = new GameObject("Bots").AddComponent<BotController>();
        // These keys must match the group names above, because BotController.Spawn pops by key and
        // an unknown key throws.
        main.spawn_controller.keys = new[] { "rabbit", "deer", "wolf" };
        main.ally_controller = new GameObject("Allies").AddComponent<AllyController>();

        var info = UI("Info", hud).AddComponent<PopupInfo>();
        info.text = info.gameObject.AddComponent<Text>();
        main.popup = info;
        var tasker = main.task_controller = new GameObject("Task").AddComponent<TaskController>();
        tasker.gameObject.AddComponent<SphereCollider>().radius = 0;
        tasker.popup = info;
        tasker.arrow = Make("Arrow", null, false).transform;
        tasker.task_box = UI("MissionBox", hud).AddComponent<MissionBox>();
        tasker.task_box.task = Label("MissionText", tasker.task_box.transform);
        tasker.task_box.progress = Label("MissionProgress", tasker.task_box.transform);
        tasker.MP = new GameObject("MissionPoints").AddComponent<MissionPoints>();
        // Point_N stands at x = 10N, z = 30, so Point_3 is at (30, 0, 30). The points must exist
        // before InitPoints runs.
        for (int n = 1; n <= 10; n++) Make("Point_" + n, tasker.MP.transform).transform.position = new Vector3(10 * n, 0, 30);
        // Mission text, points, parsing and reward are set in this order, and tasks must be parsed
        // before the loops below read tasker.tasks.
        tasker.Mission = Missions();
        tasker.MP.InitPoints();
        tasker.ParseMissions();
        tasker.SetReward();
        // Reach tasks that carry no key values get a zone of radius 5.
        foreach (var task in tasker.tasks.Where(t => t.action_req == TaskAction.Reach && t.task_keys_values.Count == 0)) task.radius = 5;

        var level_objects = new GameObject("MissionObjects").AddComponent<SetObjActiveOnLevel>();
        level_objects.objects = new List<SetObjActiveOnLevel.LevelObject>();
        // The loop index is the mission level. Index 0 is skipped because MissionLevel 0 is
        // survival.
        for (int level = 1; level < tasker.tasks.Count; level++)
        {
            var task = tasker.tasks[level];
            if (task.action_req != TaskAction.Save) continue;
            // Each Save task gets task_keys_values[0].value hunters in a row beside its point. For
            // a value of 3, they stand at offsets x = 0, 1 and 2, with z + 1.
            for (int i = 0; i < task.task_keys_values[0].value; i++)
            {
                // Hunters are active and belong to no pool, so BotController.Remove deactivates
                // them instead of returning them to the pool. SetObjActiveOnLevel.Awake then
                // leaves only the current level's hunters active.
                var hunter = Npc("Hunter", level_objects.transform, task.task_keys_values[0].task_key, 20, 50, 1, true);
                hunter.transform.position = task.point.position + new Vector3(i, 0, 1);
                level_objects.objects.Add(new SetObjActiveOnLevel.LevelObject { obj = hunter.gameObject, level = level });
            }
        }

        // Five of each food kind, at x = base + i % 3 and z = 6 + i / 3. For apples, x runs -6,
        // -5, -4, -6, -5 and z runs 6, 6, 6, 7, 7.
        foreach (var food in new[] { ("apple", -6), ("carrot", 6) })
        {
            for (int i = 0; i < 5; i++)
            {
                var item = Make(food.Item1, null).AddComponent<Food>();
                item.task_keys = new List<string> { food.Item1 };
                item.gameObject.AddComponent<Collider>();
                item.transform.position = new Vector3(food.Item2 + i % 3, 0, 6 + i / 3);
            }
        }
        var barrel = Make("WaterBarrel", null);
        barrel.tag = "water";
        barrel.AddComponent<MeshRenderer>();
        barrel.AddComponent<Collider>();
        barrel.AddComponent<water_barrel>();
        barrel.transform.position = new Vector3(0, 0, -10);
        var cliff = Make("Cliff", null);
        cliff.AddComponent<SphereCollider>().radius = 5;
        cliff.AddComponent<LoseTrigger>();
        cliff.transform.position = new Vector3(0, 0, -40);

        var sound = Make("event", new GameObject("Sounder").transform).AddComponent<AudioSource>();
        // Sounder.Play matches an AudioSource by its object's name, so this source is played by
        // the name "event".
        sound.transform.parent.gameObject.AddComponent<Sounder>().sounds = new[] { sound };
        new GameObject("Ads").AddComponent<GMHZ_Show>();

        var loading = UI("Loading", canvas, false);
        main.Loading = loading.transform;
        main.ProgressBar = UI("LoadingBar", loading.transform).AddComponent<Slider>();

        var win = main.win_screen = UI("WinScreen", canvas, false).AddComponent<WinScreen>();
        Label("WinTitle", win.transform, "Mission complete!");
        win.money = Label("Reward", win.transform);
        win.anim = win.gameObject.AddComponent<Animator>();
        win.anim.events["WinScreen"] = "AE_ShowMoney";
        // Only Next's game object is kept on the win screen.
        win.Next = Btn("Next", win.transform, main.NextLevel).gameObject;
        Btn("WinRestart", win.transform, main.Restart);
        Btn("WinMenu", win.transform, main.Menu);

        main.lose_screen = UI("LoseScreen", canvas, false);
        main.lose_screen.AddComponent<LooseScrin>();
        Label("LoseTitle", main.lose_screen.transform, "You lose");
        Btn("LoseRestart", main.lose_screen.transform, main.Restart);
        Btn("LoseMenu", main.lose_screen.transform, main.Menu);

        var box = UI("UpgradeBox", canvas, false).AddComponent<UpgradeBox>();
        box.gold = Label("UpgradeGold", box.transform);
        box.goldGUIText = main.gold;
        box.crit = UI("Crit", box.transform).AddComponent<Image>();
        box.crit_locked = new Sprite { name = "crit_locked" };
        box.crit_unlocked = new Sprite { name = "crit_unlocked" };
        // items is filled in StatType order, so items[0] is health and items[3] is water.
        var items = new UpgradeItem[4];
        for (int i = 0; i < 4; i++)
        {
            // stat is declared inside the loop, so each Buy listener captures its own value. With
            // health, the objects are named healthUpgrade and healthPrice, and the button is
            // Buyhealth, which passes 0.
            var stat = (StatType)i;
            var item = items[i] = UI(stat + "Upgrade", box.transform).AddComponent<UpgradeItem>();
            item.slider = item.gameObject.AddComponent<Slider>();
            item.price_label = Label(stat + "Price", item.transform);
            item.button = Btn("Buy" + stat, item.transform, () => box.IncreaseStat((int)stat)).gameObject;
        }
        box.health = items[0];
        box.energy = items[1];
        box.hunger = items[2];
        box.water = items[3];
        Btn("CloseUpgrades", box.transform, () => box.gameObject.SetActive(false));

        var game_menu = UI("GameMenu", canvas, false);
        // Resume hides the game menu and calls Play. MenuIcon calls Pause before showing the menu.
        Btn("Resume", game_menu.transform, () => { game_menu.SetActive(false); main.Play(); });
        Btn("Restart", game_menu.transform, main.Restart);
        Btn("Menu", game_menu.transform, main.Menu);
        var upgrades = Btn("Upgrades", game_menu.transform, box.Show);
        var menu_icon = Btn("MenuIcon", hud, () => { main.Pause(); game_menu.SetActive(true); });

        // The test panel is active from the start, so its five buttons are always listed on the
        // screen. GetLvl uses the LevelField input given to the task controller.
        var tests = UI("TestPanel", canvas).AddComponent<TestUI>();
        tasker.lvlFiled = UI("LevelField", tests.transform).AddComponent<InputField>();
        Btn("GetLvl", tests.transform, tests.GetLvl);
        Btn("GetGold", tests.transform, tests.GetGold);
        Btn("Win", tests.transform, tests.Win);
        Btn("ClearData", tests.transform, tests.ClearData);
        Btn("RefreshPlayer", tests.transform, tests.RefreshPlayer);

        var tutorial = UI("Tutorial", canvas, false).AddComponent<TutorialController>();
        main.tutorialObj = tutorial.gameObject;
        tutorial.window = (RectTransform)UI("TutorialWindow", canvas, false).transform;
        tutorial.window.gameObject.AddComponent<InfoWindow>();
        tutorial.popup = (RectTransform)UI("TutorialPopup", tutorial.window).transform;
        tutorial.message = Label("TutorialText", tutorial.popup);
        tutorial.arrow = (RectTransform)UI("TutorialArrow", tutorial.transform).transform;
        tutorial.clicker = Btn("TutorialNext", tutorial.transform, tutorial.OnClick);
        // The tutorial points at the HUD menu icon and the Upgrades button, so these must be the
        // same objects the buttons use.
        tutorial.whale_menu = (RectTransform)menu_icon.transform;
        tutorial.upgrages = (RectTransform)upgrades.transform;
        // Sixteen arrow values step x by 50 and y by 25 from (-400, -200), with z cycling through
        // 0, 45, 90 and 135. For example, i = 5 gives (-150, -75, 45).
        tutorial.arrow_values = Enumerable.Range(0, 16).Select(i => new Vector3(-400 + 50 * i, -200 + 25 * i, 45 * (i % 4))).ToArray();
        tutorial.popup_positions = new[] { new Vector2(0, 150), new Vector2(0, -150) };
        tutorial.icons = new GameObject[0];
    }
}
