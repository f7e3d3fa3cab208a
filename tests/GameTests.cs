/*
 * Tests run the Game scene and two demo scenes through Host, which starts a scene with a fixed
 * seed and then plays scripted commands: "wait" seconds, "click", "rclick" and "drag" at world
 * points. They then check money, lives, grid pipes, visitors and scene objects. Play and Lay set
 * up the game, and Cell turns a grid cell into the command text for its centre.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// Both properties look the instance up on every read, so after the game restarts they reach
    /// the new scene's managers rather than the destroyed ones.
    /// </summary>
    static MoneySystem Money => ResourceManager.GetInstance().MoneySystem;
    static PipeManager Grid => PipeManager.GetInstance();

    /// <summary>Starts the Game scene and runs its first frames; lives are raised where a test is not about them.</summary>
    static void Play(int lives = 99, int seed = 1)
    {
        Host.Start("Game", seed);
        Host.Run("wait 0.1");
        ResourceManager.GetInstance().ShitWall.Lives = lives;
    }

    /// <summary>Empties the grid, then places pipes of the given types at (row, column).</summary>
    static void Lay(params (int i, int j, int type)[] pipes)
    {
        // Only rows below Rows are cleared. Pipes holds an extra outlet row (read at index 7
        // elsewhere), and Lay leaves it as it is.
        for (int i = 0; i < Grid.Rows; i++)
            for (int j = 0; j < Grid.Columns; j++)
                Grid.removePipe(i, j, Grid.Pipes[i][j] != null);
        foreach (var (i, j, type) in pipes) Grid.PlacePipe(i, j, type);
    }

    /// <summary>
    /// Seven type-0 pipes fill rows 0 to 6 of column j. GridRules shows type 0 is open to the south
    /// and that two such pipes connect vertically.
    /// </summary>
    static (int, int, int)[] Column(int j) => Enumerable.Range(0, 7).Select(i => (i, j, 0)).ToArray();

    /// <summary>
    /// The centre of cell (i, j) as "x y": columns step 1.75 right from x = -7, rows step 1.75 down
    /// from y = 4. For example, (3, 4) gives "0 -1.25" and (2, 4) gives "0 0.5".
    /// </summary>
    static string Cell(int i, int j) => $"{-7 + 1.75f * j} {4 - 1.75f * i}";

    static T[] All<T>() => Object.FindObjectsOfType<T>();

    /// <summary>
    /// Sorted top to bottom, so index 0 is the highest shop slot, the one the shop test drags from
    /// y = 3.
    /// </summary>
    static Pipe[] ShopPipes() => All<Pipe>().Where(p => p.IsShopPipe).OrderByDescending(p => p.transform.position.y).ToArray();

    /// <summary>
    /// Each coordinate may differ by up to 0.05.
    /// </summary>
    static void Near(float x, float y, float z, Vector3 v)
    {
        Assert.Equal(x, v.x, 0.05);
        Assert.Equal(y, v.y, 0.05);
        Assert.Equal(z, v.z, 0.05);
    }

    [Fact]
    public void MoneyArrivesAt5SecondsThenEvery10AndTheTimerCounts()
    {
        Play();
        // Play has already run 0.1 s, so 4.8 more is just under 5 s and the next 0.2 reaches it.
        Host.Run("wait 4.8");
        Assert.Equal(100, Money.money);
        Host.Run("wait 0.2");
        Assert.Equal(110, Money.money);
        Assert.Equal("5 s", ResourceManager.GetInstance().Timer.timetext.text);
        Host.Run("wait 10");
        Assert.Equal(120, Money.money);
    }

    [Fact]
    public void ScriptedVisitorsComeFirstThenRandomOnesAndStallsUnlock()
    {
        Play();
        var stalls = ResourceManager.GetInstance().Poopers.Select(p => p.GetComponent<Pooper>()).ToArray();
        Host.Run("wait 3.6");
        var first = Assert.Single(All<Person>());
        Assert.Equal(0, first.ChosenPooper);
        // -5.25 = -7 + 1.75 · 1, the x of grid column 1.
        Assert.Equal(-5.25, first.transform.position.x, 0.01);
        Assert.False(stalls[0].IsFree);
        Assert.Same(stalls[0].SpriteClosed, stalls[0].GetComponent<SpriteRenderer>().sprite);
        Host.Run("wait 1");
        // The waste takes its name from the grid cell it enters, row 0, column 1.
        Assert.Equal("0, 1", Assert.Single(All<ShitCharacter>()).name);
        Host.Run("wait 3.5");
        Assert.Same(stalls[0].SpriteOpen, stalls[0].GetComponent<SpriteRenderer>().sprite);
        Assert.True(first == null);
        Assert.Equal(1.0f, PersonManager.GetInstance().Difficulty);
        Host.Run("wait 92");
        Assert.True(PersonManager.GetInstance().Difficulty > 1.5f);
        Assert.True(stalls[2].OutOfOrder == null);
        Assert.True(stalls[3].OutOfOrder != null);
        Host.Run("wait 60");
        Assert.True(stalls[3].OutOfOrder == null);
    }

    [Fact]
    public void WasteThroughPipesReachesAnOutletAndPays()
    {
        Play();
        Lay(Column(1).Concat(Column(3)).ToArray());
        var output = new StringWriter();
        // Output is captured because AudioSource.Play only prints "sound: " and the source's name.
        Console.SetOut(output);
        Host.Run("wait 11");
        Assert.True(Grid.Pipes[7][1].transform.GetChild(1).gameObject.activeSelf);
        Assert.Contains("sound: outlet", output.ToString());
        // Only the timer payment at 5 s falls within these 11.1 s, giving 110. The other 80 comes
        // from waste that reached outlets.
        Assert.Equal(190, Money.money);
        Assert.Equal(99, ResourceManager.GetInstance().ShitWall.Lives);
    }

    [Fact]
    public void SpillCostsALifeRaisesTheWallAndShakesTheCamera()
    {
        Play(lives: 3);
        // With an empty grid, the first waste has no pipe to enter.
        Lay();
        Host.Run("wait 5.2");
        bool shaken = false;
        // The shake is sampled over 30 short frames because the camera returns to (0, 0, -10) once
        // it ends.
        for (int frame = 0; frame < 30; frame++)
        {
            Host.Run("wait 0.02");
            shaken |= Camera.main.transform.position.x != 0;
        }
        var wall = ResourceManager.GetInstance().ShitWall;
        Assert.Equal(2, wall.Lives);
        Assert.Equal(-6.67, wall.transform.position.y, 0.01);
        Assert.True(shaken);
        Near(0, 0, -10, Camera.main.transform.position);
        Assert.Empty(All<ShitCharacter>());
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
    }

    [Fact]
    public void TeeSplitsTheWasteInTwo()
    {
        Play();
        // A type-2 pipe with a type-3 pipe on each side, so waste entering column 1 splits to
        // columns 0 and 2.
        Lay((0, 1, 2), (0, 0, 3), (0, 2, 3));
        Host.Run("wait 5.4");
        Assert.Equal(new[] { "0,0", "0,2" }, All<ShitCharacter>().Select(b => b.name).OrderBy(n => n));
    }

    [Fact]
    public void PipesWearOutAndThePlungerRepairsThem()
    {
        Play();
        Lay(Column(1).Concat(Column(3)).Append((6, 8, 0)).ToArray());
        Host.Run("wait 0.1");
        Grid.Pipes[0][1].Durability = 1;
        // (6, 8) lies outside the columns the waste runs through, so its durability stays at 2
        // until the plunger acts.
        Grid.Pipes[6][8].Durability = 2;
        Host.Run("wait 7");
        Assert.True(Grid.Pipes[0][1] == null);
        // This pipe has been passed once, and the plunger later restores a pipe to 5.
        Assert.Equal(4, Grid.Pipes[1][1].Durability);
        var plunger = All<Plunger>()[0];
        while (!plunger.GetComponent<SpriteRenderer>().enabled) Host.Run("wait 1");
        Assert.Equal(2, Grid.Pipes[6][8].Durability);
        Host.Run($"click {plunger.transform.position.x} {plunger.transform.position.y}");
        Assert.Equal(5, Grid.Pipes[6][8].Durability);
        Assert.False(plunger.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void RightClickTurnsAPipeAQuarterClockwiseAtMostOnceASecond()
    {
        Play();
        Lay((3, 4, 0));
        var pipe = Grid.Pipes[3][4];
        Host.Run($"rclick {Cell(3, 4)}");
        // The second right-click comes within the same second and is ignored. One quarter turn
        // takes mask 5 to 0xA.
        Host.Run($"rclick {Cell(3, 4)}");
        Assert.Equal(0xA, pipe.BitMask);
        Host.Run("wait 1.1");
        // eulerAngles reads angles wrapped into [0, 360), and -90 wraps to (-90 % 360 + 360) % 360
        // = 270.
        Assert.Equal(270, pipe.transform.eulerAngles.z, 0.01);
    }

    [Fact]
    public void DragMovesAPlacedPipeToAnEmptyCellOrBack()
    {
        Play();
        Lay((3, 4, 0), (3, 6, 1));
        var pipe = Grid.Pipes[3][4];
        Host.Run($"drag {Cell(3, 4)} {Cell(2, 4)}");
        Assert.Same(pipe, Grid.Pipes[2][4]);
        Assert.True(Grid.Pipes[3][4] == null);
        // Cell (3, 6) is taken, so the pipe stays at (2, 4) and goes back to that cell's centre
        // (0, 0.5).
        Host.Run($"drag {Cell(2, 4)} {Cell(3, 6)}");
        Assert.Same(pipe, Grid.Pipes[2][4]);
        Near(0, 0.5f, 0, pipe.transform.position);
    }

    [Fact]
    public void ShopSellsRefundsAndFlashesRedWithoutMoney()
    {
        Play();
        Lay();
        var shop = ShopPipes();
        // The top shop slot is bought by dragging it into an empty cell. Three shop pipes remain
        // afterwards.
        Host.Run($"drag 10 3 {Cell(4, 4)}");
        Assert.Equal(100 - shop[0].Price, Money.money);
        Assert.Same(shop[0], Grid.Pipes[4][4]);
        Assert.Equal(3, ShopPipes().Length);
        // Dragging the next slot from x = 10 to 13 removes that pipe without changing the money.
        Host.Run("drag 10 0.5 13 0.5");
        Assert.Equal(100 - shop[0].Price, Money.money);
        Assert.True(shop[1] == null);
        Money.money = 0;
        var slot = ResourceManager.GetInstance().RandomPick.spawnp3.GetComponent<SpriteRenderer>();
        // With no money, the click fails, and the slot shows red for less than half a second.
        Host.Run("click 10 -2");
        Assert.Equal(Color.red, slot.color);
        Assert.Equal(0, Money.money);
        Host.Run("wait 0.5");
        Assert.Equal(Color.white, slot.color);
    }

    [Fact]
    public void RandomizerRestocksForEightyAndNotBelow()
    {
        Play();
        var before = ShopPipes();
        // A restock costs 80 (100 → 20) and replaces every shop pipe. A second click with only 20
        // is refused, and the stock stays.
        Host.Run("click 10 -4.5");
        Assert.Equal(20, Money.money);
        Assert.All(before, p => Assert.True(p == null));
        var after = ShopPipes();
        Assert.Equal(3, after.Length);
        Host.Run("click 10 -4.5");
        Assert.Equal(20, Money.money);
        Assert.All(after, p => Assert.True(p != null));
    }

    [Fact]
    public void LastLifeLostShowsGameOverThenTheGameStartsAgain()
    {
        Play(lives: 1);
        Lay();
        var old = ResourceManager.GetInstance();
        // Lives start at 1, so the first spill shows the game over screen.
        Host.Run("wait 5.5");
        Assert.True(old.ShitWall.GameOver.activeSelf);
        Host.Run("wait 4.6");
        Assert.True(old != null);
        // The old instance compares equal to null only after its scene has been replaced, between
        // 4.6 and 5 s after game over.
        Host.Run("wait 0.4");
        Assert.True(old == null);
        var wall = ResourceManager.GetInstance().ShitWall;
        Assert.Equal(3, wall.Lives);
        Assert.False(wall.GameOver.activeSelf);
        Assert.Equal("0 s", ResourceManager.GetInstance().Timer.timetext.text);
        // The new game starts with 8 pipes in the playable rows and a single instance of each
        // manager.
        Assert.Equal(8, Grid.Pipes.Take(Grid.Rows).Sum(row => row.Count(p => p != null)));
        Assert.Single(All<PipeManager>());
        Assert.Single(All<ResourceManager>());
        Assert.Single(All<PersonManager>());
        Assert.Single(All<SoundsManager>());
    }

    [Fact]
    public void BasicsDemoYoyosBothCubesForever()
    {
        Host.Start("Basics", 1);
        var a = GameObject.Find("CubeA").transform;
        var b = GameObject.Find("CubeB").transform;
        Host.Run("wait 1.02");
        Near(-2, 2, 0, a.position);
        Near(1, 2, 0, b.position);
        Host.Run("wait 1");
        Near(0, 0, 0, a.position);
        Near(3, 0, 0, b.position);
        // The cubes repeat every 2 s, so 11.02 s puts cube A back where it was at 1.02 s.
        Host.Run("wait 9");
        Near(-2, 2, 0, a.position);
    }

    [Fact]
    public void SequencesDemoPlaysItsPiecesThenBackFourLoops()
    {
        Host.Start("Sequences", 1);
        var cube = GameObject.Find("Cube").transform;
        Host.Run("wait 1.02");
        Near(2, 2, 0, cube.position);
        Assert.Equal(135, cube.eulerAngles.y, 0.5);
        Host.Run("wait 1");
        Near(4, 2, 0, cube.position);
        Assert.Equal(0.2, cube.localScale.y, 0.01);
        Host.Run("wait 0.5");
        Near(3, 2, 0, cube.position);
        Assert.Equal(0.6, cube.localScale.y, 0.05);
        // After 8.52 s in all, the cube is back at its start, turned to 0 and at full scale.
        Host.Run("wait 6");
        Near(0, 0, 0, cube.position);
        Assert.Equal(0, cube.eulerAngles.y, 0.01);
        Assert.Equal(1, cube.localScale.y, 0.01);
    }

    [Fact]
    public void GridRules()
    {
        Play();
        Lay((0, 1, 0), (1, 1, 1), (6, 3, 0), (3, 3, 2), (2, 0, 3));
        // Both sides must be open; the outlet row is reachable; outside the grid is refused.
        Assert.True(Grid.CanMoveDir(0, 1, 'S'));
        Assert.True(Grid.CanMoveDir(1, 1, 'N'));
        Assert.False(Grid.CanMoveDir(1, 1, 'S'));
        Assert.False(Grid.CanMoveDir(1, 1, 'E'));
        Assert.True(Grid.CanMoveDir(6, 3, 'S'));
        Assert.False(Grid.CanMoveDir(0, 1, 'N'));
        Assert.False(Grid.CanMoveDir(2, 0, 'W'));
        // The nearest cell, whichever way the point lies from the truncated one.
        Assert.Equal(new Vector2Int(4, 2), Grid.FindClosestPointTo(-7 + 1.75f * 2.4f, 4 - 1.75f * 3.6f));
        Assert.Equal(new Vector2Int(3, 3), Grid.FindClosestPointTo(-7 + 1.75f * 2.6f, 4 - 1.75f * 3.4f));
        // A quarter turn clockwise: N+E+W becomes N+E+S, W wrapping round to N.
        Grid.Rotate(3, 3);
        Assert.Equal(7, Grid.Pipes[3][3].BitMask);
        // A taken cell, the outlet row and outside the grid are refused.
        Assert.False(Grid.PlacePipe(0, 1, 3));
        Assert.False(Grid.PlacePipe(7, 1, 3));
        Assert.False(Grid.PlacePipe(0, 9, 3));
        // The refused placements leave the pipe at (0, 1) unchanged.
        Assert.Equal(5, Grid.Pipes[0][1].BitMask);
    }

    [Fact]
    public void TryPayRefusesMoreThanItHas()
    {
        Play();
        Assert.False(Money.TryPay(101));
        Assert.Equal(100, Money.money);
        // Paying exactly the whole balance is allowed, and it leaves 0.
        Assert.True(Money.TryPay(100));
        Assert.Equal(0, Money.money);
    }
}
