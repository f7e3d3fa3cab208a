// The start: builds a scene (first argument, Game by default; the second seeds Random), then plays it
// from standard input, one command a line: wait S, click X Y, rclick X Y, drag X1 Y1 X2 Y2, show.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Host.Run turns each input line into whole frames of FrameTime seconds, setting the mouse
// position and buttons before each frame so that presses and releases show up as changes between
// frames. Host.State builds a text snapshot that is printed at the end of input and on each show
// command. In scenes other than Game it lists only the demo cubes; in Game it reads everything
// through ResourceManager, PipeManager and a search of the live objects.
Host.Start(args.Length > 0 ? args[0] : "Game", args.Length > 1 ? int.Parse(args[1]) : Environment.TickCount);
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.Write(Host.Run(line));
}
Console.Write(Host.State());

public static class Host
{
    /// <summary>
    /// Every command advances the game in steps of this length, so wait 1 runs 50 frames and a
    /// click costs two frames, 0.04 s of game time.
    /// </summary>
    public const float FrameTime = 0.02f;

    public static void Start(string scene, int seed)
    {
        // Registering must come first, because Engine.Start builds the scene by looking its name
        // up in Engine.Scenes.
        Scenes.Register();
        Engine.Start(scene, seed);
    }

    /// <summary>Runs one command; show returns the state, the others nothing.</summary>
    public static string Run(string line)
    {
        // Every word after the first is parsed as a float, so a non-numeric argument makes
        // float.Parse throw; a blank line leaves words empty and falls through every case to the
        // empty result.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var n = words.Skip(1).Select(float.Parse).ToArray();
        switch (words.FirstOrDefault())
        {
            case "wait":
                // The seconds are rounded to whole frames: wait 1 gives 50 steps, wait 0.5 gives
                // 25, and a value too small to round up to one frame runs none.
                for (int i = Mathf.RoundToInt(n[0] / FrameTime); i > 0; i--) Engine.Step(FrameTime);
                break;
            case "click":
            case "rclick":
                // Press and release fall in separate frames, so the engine sees the button go down
                // and then up.
                int button = words[0] == "click" ? 0 : 1;
                Mouse(n[0], n[1], button, true);
                Mouse(n[0], n[1], button, false);
                break;
            case "drag":
                // The left button stays held for eleven frames at each tenth of the way, so drag 0
                // 0 10 0 passes x 0, 1, ..., 10; the release at the end point takes a twelfth
                // frame.
                for (int i = 0; i <= 10; i++) Mouse(n[0] + (n[2] - n[0]) * i / 10, n[1] + (n[3] - n[1]) * i / 10, 0, true);
                Mouse(n[2], n[3], 0, false);
                break;
            case "show":
                return State();
        }
        return "";
    }

    static void Mouse(float x, float y, int button, bool held)
    {
        Input.mousePosition = new Vector3(x, y);
        Input.held[button] = held;
        Engine.Step(FrameTime);
    }

    public static string State()
    {
        var s = new StringBuilder($"time {Time.time:F2}\n");
        if (SceneManager.GetActiveScene().name != "Game")
        {
            foreach (var cube in new[] { "CubeA", "CubeB", "Cube" }.Select(GameObject.Find).Where(g => g != null))
            {
                var t = cube.transform;
                s.Append($"{cube.name}: position {t.position} rotation {t.eulerAngles} scale {t.localScale}\n");
            }
            return s.ToString();
        }
        var resources = ResourceManager.GetInstance();
        var wall = resources.ShitWall;
        s.Append($"money {resources.MoneySystem.moneytext.text}, timer {resources.Timer.timetext.text}, lives {wall.Lives}, wall y {wall.transform.position.y:F2}, ");
        s.Append($"camera {Camera.main.transform.position}, game over {(wall.GameOver.activeSelf ? "shown" : "hidden")}\n");
        for (int k = 0; k < resources.Poopers.Count; k++)
        {
            var stall = resources.Poopers[k].GetComponent<Pooper>();
            s.Append($"stall {k}: {(stall.IsFree ? "free" : "taken")}, door {stall.GetComponent<SpriteRenderer>().sprite.name}{(stall.OutOfOrder != null ? ", out of order" : "")}\n");
        }
        foreach (var person in Object.FindObjectsOfType<Person>())
        {
            // The checks run in order: a mirrored sprite outranks a visible bubble, which outranks
            // z, so a visitor walking out is never reported as in the stall.
            var doing = person.GetComponent<SpriteRenderer>().flipX ? "walking out" : person.Bubble.activeSelf ? "walking in"
                : person.transform.position.z > 0 ? "in the stall" : "waiting";
            s.Append($"visitor at x {person.transform.position.x:F2}, {doing}, stall {person.ChosenPooper}\n");
        }
        foreach (var blob in Object.FindObjectsOfType<ShitCharacter>())
        {
            s.Append($"waste \"{blob.name}\" at {blob.transform.position}\n");
        }
        // If the grid is not built yet, nothing is printed here; otherwise every array but the
        // last is a grid row, and the last one holds the outlets.
        var pipes = PipeManager.GetInstance().Pipes ?? new Pipe[0][];
        for (int i = 0; i < pipes.Length; i++)
        {
            s.Append(i < pipes.Length - 1 ? $"row {i}: " : "outlets:");
            // Each cell is four characters: "   ." when empty, the bit mask in hex alone when
            // durability is 5 or more, or mask/durability below that; for example, mask 11 with
            // durability 3 gives " B/3".
            s.Append(string.Concat(pipes[i].Select(p => p == null ? "   ." : p.Durability < 5 ? $" {p.BitMask:X}/{p.Durability}" : $"   {p.BitMask:X}")) + "\n");
        }
        foreach (var slot in new[] { resources.RandomPick.spawnp1, resources.RandomPick.spawnp2, resources.RandomPick.spawnp3 })
        {
            // A shop pipe belongs to a slot only when its y exactly equals the slot's y.
            var pipe = Object.FindObjectsOfType<Pipe>().FirstOrDefault(p => p.IsShopPipe && p.transform.position.y == slot.position.y);
            s.Append($"shop slot y {slot.position.y}: {(pipe == null ? "empty" : $"type {pipe.Type} ${pipe.Price}")}, colour {slot.GetComponent<SpriteRenderer>().color}\n");
        }
        // First throws if no active Plunger exists.
        var plunger = Object.FindObjectsOfType<Plunger>().First();
        s.Append(plunger.GetComponent<SpriteRenderer>().enabled ? $"plunger at {plunger.transform.position}\n" : "plunger hidden\n");
        return s.ToString();
    }
}
