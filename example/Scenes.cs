// The start's share of the host: builds in code what Unity's scenes and prefabs would hold (see README).
// The art is a blank placeholder: a Sprite with a name and nothing else.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds every scene in code; the host looks up each builder by name whenever a scene is started
/// or reloaded.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // A builder only creates objects; Engine.Load awakens them right after it runs, and Start
        // and Update follow on the first step.
        Engine.Scenes["Game"] = Game;
        Engine.Scenes["Basics"] = () =>
        {
            var demo = Obj("Basics").AddComponent<Basics>();
            demo.cubeA = Obj("CubeA").transform;
            // CubeB sits at x 3 and CubeA at the origin, so the two begin apart.
            demo.cubeB = Obj("CubeB", 3).transform;
        };
        Engine.Scenes["Sequences"] = () => Obj("Sequences").AddComponent<Sequences>().target = Obj("Cube").transform;
    }

    /// <summary>
    /// A new GameObject is live at once; with no parent, SetParent(null) leaves it at the root.
    /// Positions are world positions even for children, so a child that should sit on its parent
    /// needs its parent's coordinates passed in.
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, z);
        g.transform.SetParent(parent?.transform);
        return g;
    }

    static void Box(GameObject g, float size) => g.AddComponent<BoxCollider2D>().size = new Vector3(size, size);

    /// <summary>
    /// State prints these names, so a stall's door reads as "open" or "closed".
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    static TextMesh Text(string name) => Obj(name).AddComponent<TextMesh>();

    /// <summary>
    /// Taking the object out of the live list means Find, FindObjectsOfType and the frame messages
    /// all skip it; only copies made by Instantiate take part in the game.
    /// </summary>
    static GameObject Prefab(GameObject g)
    {
        Engine.MakePrefab(g);
        return g;
    }

    /// <summary>
    /// Each pipe gets a 1.5 box for mouse and trigger hits, a sprite child named after the pipe,
    /// and an inactive Glow child. State prints BitMask in hex.
    /// </summary>
    static GameObject PipePrefab(string name, string tag, int type, int bitMask)
    {
        var g = Obj(name);
        g.tag = tag;
        var pipe = g.AddComponent<Pipe>();
        pipe.Type = type;
        pipe.BitMask = bitMask;
        Box(g, 1.5f);
        Obj("Sprite", 0, 0, 0, g).AddComponent<SpriteRenderer>().sprite = Art(name);
        Obj("Glow", 0, 0, 0, g).SetActive(false);
        return Prefab(g);
    }

    /// <summary>
    /// The bubble starts inactive; State reports a visitor as walking in while its bubble is
    /// active.
    /// </summary>
    static GameObject PersonPrefab(string name)
    {
        var g = Obj(name);
        var person = g.AddComponent<Person>();
        g.AddComponent<SpriteRenderer>().sprite = Art(name);
        person.Bubble = Obj("Bubble", 0, 0, 0, g);
        person.Bubble.SetActive(false);
        Obj("Emoji", 0, 0, 0, person.Bubble).AddComponent<SpriteRenderer>();
        person.SadEmojis = new List<Sprite> { Art("sad1"), Art("sad2"), Art("sad3") };
        person.HappyEmojis = new List<Sprite> { Art("happy1"), Art("happy2") };
        return Prefab(g);
    }

    /// <summary>
    /// All three slots sit at x 10, and State reports each slot's colour from this renderer.
    /// </summary>
    static Transform Slot(float y)
    {
        var slot = Obj("Slot", 10, y);
        slot.AddComponent<SpriteRenderer>();
        return slot.transform;
    }

    static void Game()
    {
        var camera = Obj("Main Camera", 0, 0, -10);
        camera.tag = "MainCamera";
        var shake = camera.AddComponent<CameraShake>();
        // The camera is tagged MainCamera, which is how Unity's Camera.main finds it; Engine.Mouse
        // does nothing while Camera.main is null.
        shake.maincam = camera.AddComponent<Camera>();

        var start = Obj("StartPoint", -7, 4);
        Box(start, 0.1f);
        var pipeManager = Obj("PipeManager").AddComponent<PipeManager>();
        pipeManager.PointParent = Obj("Points").transform;
        pipeManager.PipeParent = Obj("Pipes").transform;
        pipeManager.StartPoint = start;

        var open = Art("open");
        var closed = Art("closed");
        var poopers = new List<GameObject>();
        for (int k = 0; k < 4; k++)
        {
            // Stalls sit 3.5 apart at y 6, centred on 0: k = 0, 1, 2, 3 gives x = -5.25, -1.75,
            // 1.75, 5.25.
            var stall = Obj("Pooper" + k, -7 + 1.75f * (2 * k + 1), 6);
            var pooper = stall.AddComponent<Pooper>();
            pooper.SpriteOpen = open;
            pooper.SpriteClosed = closed;
            stall.AddComponent<SpriteRenderer>().sprite = k < 2 ? open : closed;
            // Stalls 2 and 3 start closed, with an OutOfOrder child placed at the stall's x and at
            // z -0.1.
            if (k >= 2) pooper.OutOfOrder = Obj("OutOfOrder", stall.transform.position.x, 6, -0.1f, stall);
            poopers.Add(stall);
        }

        var splash = Obj("Splash");
        splash.AddComponent<SpriteRenderer>();
        var poop = Obj("Poop");
        var blob = poop.AddComponent<ShitCharacter>();
        // Poop holds a reference to itself; when it is cloned, references inside the copied
        // hierarchy point to the copy.
        blob.Prefab = poop;
        blob.ShitParticles = Prefab(splash);
        poop.AddComponent<SpriteRenderer>();
        Box(poop, 0.1f);

        var money = Obj("Money").AddComponent<MoneySystem>();
        money.moneytext = Text("MoneyText");
        money.timetogetmoney = 10;
        var timer = Obj("Timer").AddComponent<Timer>();
        timer.timetext = Text("TimerText");

        var shop = Obj("Shop").AddComponent<RandomPick>();
        shop.spawnp1 = Slot(3);
        shop.spawnp2 = Slot(0.5f);
        shop.spawnp3 = Slot(-2);
        shop.price1 = Text("Price1");
        shop.price2 = Text("Price2");
        shop.price3 = Text("Price3");
        // The randomizer button sits below the three shop slots (y 3, 0.5, -2) in the same column.
        var randomizer = Obj("Randomizer", 10, -4.5f);
        randomizer.AddComponent<RandomizerButton>().RandomPicker = shop;
        Box(randomizer, 1.5f);

        var plunger = Obj("Plunger");
        plunger.AddComponent<Plunger>();
        plunger.AddComponent<SpriteRenderer>();
        Box(plunger, 1);

        var wall = Obj("ShitWall", 0, -10).AddComponent<ShitWall>();
        wall.InitPos = -10;
        wall.TopPos = 0;
        // Lives and MaxLives both start at 3.
        wall.Lives = wall.MaxLives = 3;
        wall.GameOver = Obj("GameOver");
        wall.GameOver.SetActive(false);

        var resources = Obj("ResourceManager").AddComponent<ResourceManager>();
        resources.Persons = new List<GameObject> { PersonPrefab("PersonA"), PersonPrefab("PersonB") };
        resources.EndPipe = PipePrefab("EndPipe", "EndPipe", 0, 1);
        resources.Poop = Prefab(poop);
        // Four pipe prefabs, listed in the same order as the four prices below.
        resources.Pipes = new List<GameObject>
        {
            PipePrefab("Straight", "Pipe", 0, 5), PipePrefab("Corner", "Pipe", 1, 3),
            PipePrefab("Tee", "Pipe", 2, 11), PipePrefab("Cross", "Pipe", 3, 15),
        };
        resources.Prices = new List<int> { 20, 30, 40, 50 };
        resources.Poopers = poopers;
        resources.MoneySystem = money;
        resources.CameraShake = shake;
        resources.RandomPick = shop;
        resources.ShitWall = wall;
        resources.Timer = timer;

        var persons = Obj("PersonManager").AddComponent<PersonManager>();
        persons.SpawnPosition = new Vector3(12, 6, 0);
        persons.HardcodedPersons = new List<string> { "0.5 6 1 0", "0.5 6 1 x" };

        var sounds = Obj("SoundManager").AddComponent<SoundsManager>();
        // Each sound is an AudioSource on its own child of the sound manager, kept in this order.
        sounds.Sounds = new[] { "poop1", "poop2", "poop3", "spare", "outlet" }
            .Select(name => Obj(name, 0, 0, 0, sounds.gameObject).AddComponent<AudioSource>()).ToList();
    }
}
