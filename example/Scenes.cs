// The host's scenes and prefabs, what the Unity editor would have saved: each scene holds the
// objects whose scripts run in it, with the tags, children and fields those scripts look up.
// Missing art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every scene in code. The constructor makes the shared prefabs once per boot. A
/// sceneLoaded handler, hooked once in the static constructor, calls Build on the current instance,
/// which creates a scene's cameras, UI, scripts and the fields those scripts look up. The class is
/// also Photon's prefab pool, so networked players are copies of the Player prefab built here. Boot
/// must set the current instance and the pool before loading the first scene, because Build is
/// reached only through the handler.
/// </summary>
public class Scenes : IPunPrefabPool
{
    /// <summary>
    /// Static so that the handler added in the static constructor reaches whichever instance the
    /// latest Boot made.
    /// </summary>
    static Scenes current;
    /// <summary>
    /// Prefabs the pool can make by id; only Player is put in, so any other id throws on lookup.
    /// </summary>
    readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    readonly Shader standard = new Shader("Standard");
    readonly Shader fade = new Shader("Hidden/CameraFade");
    /// <summary>
    /// The single GameManager component, on a prefab object, that every Loader of every scene is
    /// handed.
    /// </summary>
    readonly GameManager gameManager;
    readonly GameObject pillar, star;

    static Scenes()
    {
        // Each scene load runs this, building on whatever instance current holds at that moment.
        SceneManager.sceneLoaded += (scene, mode) => current.Build(scene.name);
    }

    /// <summary>A fresh start of the player: the prefabs, then the Configuration scene.</summary>
    public static void Boot()
    {
        Engine.Reset();
        // The new instance has to be current and the prefab pool before LoadScene, since the build
        // runs through the handler and networked players are made by this pool.
        current = new Scenes();
        PhotonNetwork.PrefabPool = current;
        SceneManager.LoadScene("Configuration");
    }

    Scenes()
    {
        gameManager = Prefab("GameManager").AddComponent<GameManager>();
        pillar = Prefab("SpawnPillar");
        pillar.transform.localScale = new Vector3(1, 2, 1);
        pillar.AddComponent<MeshRenderer>().sharedMaterial = new Material(standard);
        pillar.AddComponent<Spawn>().targetColor = new Color(0.2f, 0.2f, 0.2f);
        star = Prefab("Star");
        star.AddComponent<MeshRenderer>().sharedMaterial = new Material(standard);
        star.AddComponent<Star>();
        prefabs["Player"] = PlayerPrefab();
    }

    public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
    {
        // Copies the prefab at the given pose; PhotonNetwork sets the pending view id and owner
        // around this call.
        return Object.Instantiate(prefabs[prefabId], position, rotation);
    }

    public void Destroy(GameObject gameObject)
    {
        Object.Destroy(gameObject);
    }

    static GameObject Prefab(string name)
    {
        return new GameObject(name) { prefab = true };
    }

    static GameObject Make(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the position relative to the new parent; with a null parent the
        // object sits at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static GameObject Make(string name)
    {
        return Make(name, null, Vector3.zero);
    }

    static RectTransform UI(string name, Transform parent, float width, float height)
    {
        // The object is created with a RectTransform from the start, which the cast relies on.
        RectTransform rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.SetParent(parent, false);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Text Label(string name, Transform parent, string text)
    {
        // Every label gets the same 300 by 40 box.
        Text label = UI(name, parent, 300, 40).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Builds the networked player: a PhotonView, the player scripts and physics on the root, then
    /// one child per ability, of which Block stays active while Fists, Air, Earth, Ice, Fire and
    /// Sword start inactive.
    /// </summary>
    GameObject PlayerPrefab()
    {
        GameObject player = Prefab("Player");
        player.tag = "Player";
        // Added ahead of PlayerManager, whose Awake reads photonView.isMine, and of Player, whose
        // name and number come from this view.
        PhotonView view = player.AddComponent<PhotonView>();
        player.AddComponent<Player>();
        player.AddComponent<PlayerManager>();
        player.AddComponent<PlayerMovement>().movementSpeed = 5;
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();

        GameObject ui = Make("UI", player.transform, Vector3.zero);
        ui.AddComponent<PlayerUI>();
        Make("Ring", ui.transform, Vector3.zero);
        Make("Inner", ui.transform, Vector3.zero);

        GameObject fists = Make("Fists", player.transform, Vector3.zero);
        Fists fist = fists.AddComponent<Fists>();
        // Points at the player root, not at the Fists child itself.
        fist.playerTransform = player.transform;
        fist.fistAnimationTime = 0.15f;
        fist.punchDistance = 0.8f;
        fist.hideAnimationTime = 0.2f;
        // The two fists sit 0.4 to either side and 0.5 ahead, at 0.3 scale.
        Make("Left", fists.transform, new Vector3(-0.4f, 0, 0.5f)).transform.localScale = Vector3.one * 0.3f;
        Make("Right", fists.transform, new Vector3(0.4f, 0, 0.5f)).transform.localScale = Vector3.one * 0.3f;
        fists.SetActive(false);

        GameObject blockObject = Make("Block", player.transform, Vector3.zero);
        Block block = blockObject.AddComponent<Block>();
        // The block shield is a flat 1.5 by 1.5 by 0.2 slab placed 0.8 ahead.
        Make("Weapon", blockObject.transform, new Vector3(0, 0, 0.8f)).transform.localScale = new Vector3(1.5f, 1.5f, 0.2f);

        GameObject airObject = Make("Air", player.transform, Vector3.zero);
        Air air = airObject.AddComponent<Air>();
        air.size = new Vector3(4, 1, 4);
        GameObject airWeapon = Make("Weapon", airObject.transform, Vector3.zero);
        airWeapon.AddComponent<Collider>().isTrigger = true;
        airWeapon.AddComponent<AirBody>();
        airObject.SetActive(false);

        GameObject earthObject = Make("Earth", player.transform, Vector3.zero);
        Earth earth = earthObject.AddComponent<Earth>();
        earth.shotCooldown = 0.4f;
        // Fills every slot of the bodies array Earth already holds, one brick each, stacked half a
        // unit apart starting one below the root: brick 0 at height -1, brick 2 at 0.
        for (int i = 0; i < earth.bodies.Length; i++)
        {
            GameObject brick = Make("Brick" + i, earthObject.transform, new Vector3(0, -1 + i * 0.5f, 1.5f));
            brick.transform.localScale = new Vector3(1, 0.5f, 0.3f);
            brick.AddComponent<Collider>().isTrigger = true;
            earth.bodies[i] = brick.AddComponent<EarthBody>();
        }
        earthObject.SetActive(false);

        // Ice and Sword are empty children with no components here, and they start inactive.
        Make("Ice", player.transform, Vector3.zero).SetActive(false);

        GameObject fireObject = Make("Fire", player.transform, Vector3.zero);
        fireObject.transform.localScale = new Vector3(1.5f, 1, 1.5f);
        fireObject.AddComponent<Collider>().isTrigger = true;
        Fire fire = fireObject.AddComponent<Fire>();
        fireObject.AddComponent<BodyFireBody>();
        GameObject fireWeapon = Make("Weapon", fireObject.transform, new Vector3(0, 0, 1));
        Make("Particle System", fireWeapon.transform, Vector3.zero).AddComponent<ParticleSystem>().startSpeed = 5;
        fireObject.SetActive(false);

        Make("Sword", player.transform, Vector3.zero).SetActive(false);

        // SendView and ReadView walk this list in order, the Transform giving position then
        // rotation, so every client's player prefab must list the same components in the same
        // order or values land in the wrong fields.
        view.ObservedComponents.AddRange(new Component[] { player.transform, air, earth, fire, fist, block });
        return player;
    }

    /// <summary>
    /// A scene name not listed is only logged and gets no objects.
    /// </summary>
    void Build(string scene)
    {
        System.Console.WriteLine("Loaded scene " + scene);
        switch (scene)
        {
            case "Configuration": Configuration(); break;
            case "Game": Game(); break;
            case "Stage1": Stage(1); break;
            case "Stage2": Stage(2); break;
            case "Stage3": Stage(3); break;
            case "Win": Win(); break;
            case "End": End(); break;
            case "Wheel": Wheel(); break;
        }
    }

    GameObject Camera(string name, string tag, Vector3 position)
    {
        GameObject camera = Make(name, null, position);
        camera.tag = tag;
        camera.AddComponent<Camera>();
        return camera;
    }

    CameraFade Fade(GameObject camera)
    {
        CameraFade cameraFade = camera.AddComponent<CameraFade>();
        // Each fade camera gets its own material on the shared Hidden/CameraFade shader.
        cameraFade.mat = new Material(fade);
        return cameraFade;
    }

    Loader Loader(GameObject camera)
    {
        Loader loader = Make("Loader").AddComponent<Loader>();
        // Every Loader shares the one GameManager component from the constructor.
        loader.gameManager = gameManager;
        loader.cam = camera;
        return loader;
    }

    Menu Panel(string name, float width, float height)
    {
        return UI(name, null, width, height).gameObject.AddComponent<Menu>();
    }

    void Configuration()
    {
        GameObject camera = Camera("Camera", "MainCamera", new Vector3(0, 10, -30));
        Fade(camera);
        ConfigCamera configCamera = camera.AddComponent<ConfigCamera>();
        // Only this scene's Loader sets a default state; the stage Loaders keep the field's own
        // default.
        Loader(camera).defaultState = State.Configuration;

        // Panel order matches the button names below, so Play opens Lobby, Help opens Help and
        // Credits opens Credits through elements[i].menu.
        Menu[] panels = { Panel("Lobby", 800, 600), Panel("Help", 800, 600), Panel("Credits", 800, 600) };
        Lobby lobby = panels[0].gameObject.AddComponent<Lobby>();
        lobby.searchIndicator = UI("SearchIndicator", panels[0].transform, 64, 64).gameObject.AddComponent<Image>();
        // Sprites that carry only a name, which the show command prints for the indicator image.
        lobby.searchSprite = new Sprite { name = "Searching" };
        lobby.doneSprite = new Sprite { name = "Done" };
        lobby.info = Label("Info", panels[0].transform, "");
        lobby.input = Label("Input", panels[0].transform, "");
        Label("HelpText", panels[1].transform, "Bewegen: WASD, Zielen: Maus, Faust: linke Maustaste, Faehigkeit: rechte Maustaste, Block: Leertaste");
        Label("CreditsText", panels[2].transform, "Credits");

        RectTransform menu = UI("MainMenu", null, 400, 1080);
        string[] names = { "Play", "Help", "Credits" };
        List<MainMenuElement> elements = new List<MainMenuElement>();
        for (int i = 0; i < names.Length; i++)
        {
            RectTransform element = UI(names[i] + "Button", menu, 400, 80);
            Label(names[i] + "Label", element, names[i]);
            elements.Add(element.gameObject.AddComponent<MainMenuElement>());
            // elements[i] is the element just added, since the list grows by one on each pass.
            elements[i].menu = panels[i];
        }
        MainMenu mainMenu = menu.gameObject.AddComponent<MainMenu>();
        mainMenu.elements = elements;
        configCamera.mainMenu = mainMenu;

        GameObject config = Make("Config");
        ConfigCoreo coreo = config.AddComponent<ConfigCoreo>();
        coreo.cameraInAnimationTime = 2;
        coreo.cameraOutAnimationTime = 2;
        coreo.fadeInTime = 1.5f;
        coreo.fadeOutTime = 2;
        // The camera starts where it was placed, at (0, 10, -30), moves in to (0, 2, -10) and out
        // to (0, 30, 0); the screen fades in from black and out to white.
        coreo.cameraIntroPosition = new Vector3(0, 10, -30);
        coreo.cameraTargetPosition = new Vector3(0, 2, -10);
        coreo.cameraOutroPosition = new Vector3(0, 30, 0);
        coreo.fadeIntroColor = new Color(0, 0, 0);
        coreo.fadeOutroColor = Color.white;
        coreo.mainMenu = mainMenu;
        config.AddComponent<Config>();

        GameObject sound = Make("MenuSound");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<MenuSound>().clip = new AudioClip(0.3f);
    }

    void Game()
    {
        GameObject camera = Camera("LoadingCamera", "MainCamera", new Vector3(0, 5, -20));
        GameObject gameObject = Make("Game");
        gameObject.tag = "Game";
        Game game = gameObject.AddComponent<Game>();
        game.loadingCamera = camera;

        RectTransform canvas = UI("LoadingUI", null, 1920, 1080);
        LoadingUI loadingUI = canvas.gameObject.AddComponent<LoadingUI>();
        loadingUI.background = UI("Background", canvas, 1920, 1080).gameObject.AddComponent<Image>();
        loadingUI.indicator = UI("Indicator", canvas, 64, 64).gameObject.AddComponent<Image>();

        Loading loading = Make("Loading").AddComponent<Loading>();
        loading.game = game;
        loading.loadingUI = loadingUI;
        loading.forceLoadingTime = true;
    }

    /// <summary>A teleporter at the height the players walk at.</summary>
    Teleporter PlaceTeleporter(string name, Vector3 position, int stage, Material material)
    {
        GameObject teleporterObject = Make(name, null, position);
        teleporterObject.transform.localScale = Vector3.one * 2;
        teleporterObject.AddComponent<Collider>().isTrigger = true;
        teleporterObject.AddComponent<MeshRenderer>().sharedMaterial = material;
        Teleporter teleporter = teleporterObject.AddComponent<Teleporter>();
        teleporter.stage = stage;
        teleporter.particles = Make("Particles", teleporterObject.transform, Vector3.zero);
        return teleporter;
    }

    /// <summary>Stage n lies 100 units east of stage n - 1.</summary>
    void Stage(int n)
    {
        // Stage 3's origin, for example, is (200, 0, 0).
        Vector3 origin = new Vector3((n - 1) * 100, 0, 0);
        // The camera sits 12 up and 12 back and tips 45 degrees down, so it looks straight at the
        // stage origin; each stage has its own tag, GameCamera1 to GameCamera3.
        GameObject camera = Camera("Camera" + n, "GameCamera" + n, origin + new Vector3(0, 12, -12));
        camera.transform.rotation = Quaternion.Euler(45, 0, 0);
        Loader(camera);

        GameObject container = Make("AbilityContainer" + n, null, origin + new Vector3(6, 1, 0));
        container.transform.localScale = Vector3.one * 3;
        container.AddComponent<Collider>().isTrigger = true;
        for (int i = 0; i < 8; i++)
        {
            // Eight parts 45 degrees apart on a circle of radius 0.3 in the XY plane: part 0 at
            // (0, 0.3, 0), part 2 at (0.3, 0, 0).
            float angle = i * 45 * Mathf.Deg2Rad;
            Make("Part" + i, container.transform, new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * 0.3f).transform.localScale = Vector3.one * 0.1f;
        }
        Make("Icon", container.transform, Vector3.zero);
        GameObject core = Make("AbilityCore" + n, container.transform, Vector3.zero);
        // A third of the container's scale of 3, so the core ends up at scale 1 in the world.
        core.transform.localScale = Vector3.one / 3;
        core.AddComponent<Collider>().isTrigger = true;
        // Stage 1 gives Earth, stage 2 Air and stage 3 Fire.
        core.AddComponent<AbilityCore>().ability = n == 1 ? AbilityCore.Ability.Earth : n == 2 ? AbilityCore.Ability.Air : AbilityCore.Ability.Fire;
        container.AddComponent<AbilityContainer>();

        // Earth leads to Air, Air to Fire and Fire back to Earth; stage 3 also holds a Random one.
        Material teleporterMaterial = new Material(standard);
        // The stage is passed zero-based, so stage 1's teleporter gets 0.
        Teleporter teleporter = PlaceTeleporter("Teleporter" + n, origin + new Vector3(-6, 1, 0), n - 1, teleporterMaterial);
        teleporter.type = n == 1 ? Teleporter.TeleporterType.Earth : n == 2 ? Teleporter.TeleporterType.Air : Teleporter.TeleporterType.Fire;
        teleporter.targetType = n == 1 ? Teleporter.TeleporterType.Air : n == 2 ? Teleporter.TeleporterType.Fire : Teleporter.TeleporterType.Earth;
        if (n == 3)
        {
            // Its targetType is left at the enum's default.
            PlaceTeleporter("TeleporterRandom", origin + new Vector3(-6, 1, -6), n - 1, new Material(standard)).type = Teleporter.TeleporterType.Random;
        }

        Material lava = new Material(standard);
        // Emission starts at 0.5, and LavaBox is given 2 as its maximum.
        lava.SetFloat("_EmissiveStrength", 0.5f);
        GameObject lavaBox = Make("LavaBox", null, origin + new Vector3(0, -1, 8));
        lavaBox.AddComponent<MeshRenderer>().sharedMaterial = lava;
        lavaBox.AddComponent<LavaBox>().maxEmission = 2;

        GameObject windmillObject = Make("Windmill", null, origin + new Vector3(8, 0, 8));
        Windmill windmill = windmillObject.AddComponent<Windmill>();
        windmill.speed = 45;
        windmill.blades = Make("Blades", windmillObject.transform, new Vector3(0, 3, 0));

        EarthStructure structure = Make("EarthStructure", null, origin + new Vector3(-8, 0, 8)).AddComponent<EarthStructure>();
        structure.maxYDistance = 1;
        structure.maxTime = 3;

        // Five stars from the shared star prefab, sized 0.1 to 0.3, spread over a 60 by 20 area
        // that is 30 units beyond the stage and 10 up.
        Stars stars = Make("Stars", null, origin + new Vector3(0, 10, 30)).AddComponent<Stars>();
        stars.width = 60;
        stars.height = 20;
        stars.minSize = 0.1f;
        stars.maxSize = 0.3f;
        stars.star = star;
        stars.count = 5;

        // Only stage 1 gets the intro and the spawn pillars.
        if (n == 1)
        {
            Stage1Intro intro = Make("Stage1Intro").AddComponent<Stage1Intro>();
            intro.target = Make("Arena", null, origin).transform;
            intro.foam1 = Make("Foam1");
            intro.foam1.SetActive(false);
            intro.foam2 = Make("Foam2");
            intro.foam2.SetActive(false);
            // The intro gets the very material of stage 1's teleporter, not a copy.
            intro.teleporterMaterial = teleporterMaterial;
            intro.rotateY = 90;
            intro.moveY = 5;
            intro.rotationTime = 2;
            intro.moveTime = 2;
            intro.ability = core;

            SpawnGroup spawns = Make("SpawnGroup", null, origin).AddComponent<SpawnGroup>();
            spawns.spawnPrefab = pillar;
        }
    }

    void Win()
    {
        // The camera is placed at the coreography's target, while the coreography brings it in
        // from (0, 10, -20) behind a white fade.
        GameObject camera = Camera("Camera", "MainCamera", new Vector3(0, 3, -8));
        Fade(camera);
        WinCoreo coreo = Make("WinCoreo").AddComponent<WinCoreo>();
        coreo.cameraInAnimationTime = 3;
        coreo.fadeInTime = 2;
        coreo.cameraIntroPosition = new Vector3(0, 10, -20);
        coreo.cameraTargetPosition = new Vector3(0, 3, -8);
        coreo.fadeIntroColor = Color.white;
        Make("Playerinstant").AddComponent<Playerinstant>();
        Podest podest = Make("Podest").AddComponent<Podest>();
        podest.maxYDistance = 0.5f;
        podest.maxTime = 2;
        podest.rotationSpeed = 30;
    }

    void End()
    {
        Camera("Camera", "MainCamera", new Vector3(0, 3, -8));
        RectTransform canvas = UI("End", null, 1920, 1080);
        End end = canvas.gameObject.AddComponent<End>();
        end.title = Label("Title", canvas, "Verloren");
        end.dataField = UI("DataField", canvas, 600, 300);
        string[] titles = { "Spieler", "Gegner", "Ergebnis" };
        // Both arrays are sized by the heading list, three rows here, and each data label starts
        // as a dash.
        end.titles = new Text[titles.Length];
        end.data = new Text[titles.Length];
        for (int i = 0; i < titles.Length; i++)
        {
            end.titles[i] = Label("Title" + i, end.dataField, titles[i]);
            end.data[i] = Label("Data" + i, end.dataField, "-");
        }
        Make("PlayerinstantLose").AddComponent<PlayerinstantLose>();
    }

    void Wheel()
    {
        Camera("Camera", "MainCamera", new Vector3(0, 1, -5));
        GameObject wheel = Make("Wheel");
        wheel.AddComponent<Rigidbody>();
        MeshRenderer renderer = wheel.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(standard);
        ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 20;
        // The controller's motion vector renderer is the wheel's own renderer.
        controller.motionVectorRenderer = renderer;
    }
}
