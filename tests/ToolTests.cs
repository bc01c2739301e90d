/*
 * Checks the screen-fitting layout helpers, the ball balancing and export tools, tab-separated
 * translations, A/B test simulation, level row generation, spawn points and timed objects against
 * a launched game. Each test drives the engine through the GameTest helpers and inspects scene
 * objects by their hierarchy path. Components that read their settings when they start are added
 * to inactive objects, configured, then activated, so the start-up code sees the test's values.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ToolTests : GameTest
{
    /// <summary>
    /// Returns the world-space bounds of the collider at "Borders/&lt;name&gt;", so the asserts
    /// below compare edges directly.
    /// </summary>
    private static Bounds Wall(string name) => Get<BoxCollider2D>("Borders/" + name).bounds;

    [Fact]
    public void LayoutFitsBarsWallsAndZoneToTheScreen()
    {
        Launch(1);
        // low and high are the world positions of the screen's bottom-left and top-right corners.
        Vector3 low = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 high = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        Assert.Equal(high.y, Wall("Top").max.y, 3);
        Assert.Equal(low.y, Wall("Bottom").min.y, 3);
        // The side walls sit just outside the screen: the left wall's right edge and the right
        // wall's left edge touch the screen sides.
        Assert.Equal(low.x, Wall("Left").max.x, 3);
        Assert.Equal(high.x, Wall("Right").min.x, 3);
        Assert.Equal(Wall("Top").min.y, Wall("BlockZone").max.y, 3);
        Assert.Equal(Wall("Bottom").max.y, Wall("BlockZone").min.y, 3);
        Assert.Equal(high.x - low.x, Wall("BlockZone").size.x, 3);
        // The block zone takes 1080 of a 1920-high reference screen, matching the bars below: 192
        // top plus 648 bottom leaves 1080.
        Assert.Equal((high.y - low.y) * 1080f / 1920f, Wall("BlockZone").size.y, 3);
        Assert.Equal(new Vector2(0f, 192f), Get<RectTransform>("Canvas/TopBar").sizeDelta);
        Assert.Equal(new Vector2(0f, 648f), Get<RectTransform>("Canvas/BottomBar").sizeDelta);
        // The game screen is shifted down by exactly the top bar's height.
        Assert.Equal(new Vector2(0f, -192f), Get<RectTransform>("Canvas/GameScreen").anchoredPosition);

        GameObject wall = new GameObject("Border");
        // Kept inactive until its fields are set, so the Border positions itself with IsVertical
        // and OffsetY already applied.
        wall.SetActive(false);
        Border border = wall.AddComponent<Border>();
        border.IsVertical = true;
        border.OffsetY = 1f;
        wall.SetActive(true);
        // Worked: the wall is 5 thick, so its centre sits 2.5 above the screen top, plus OffsetY
        // 1, spanning the full screen width.
        Assert.Equal(new Vector3(0f, high.y + 2.5f + 1f), wall.transform.position);
        Assert.Equal(new Vector3(high.x - low.x, 5f), wall.transform.localScale);
        border.IsVertical = false;
        border.IsInverted = true;
        // Refresh re-applies the layout after the flags change; inverted horizontal puts the wall
        // centre 2.5 left of the screen, spanning full screen height.
        border.Refresh();
        Assert.Equal(new Vector3(low.x - 2.5f, 0f), wall.transform.position);
        Assert.Equal(new Vector3(5f, high.y - low.y), wall.transform.localScale);

        BoxCollider2D box = new GameObject("Sized").AddComponent<BoxCollider2D>();
        box.size = new Vector2(1f, 2f);
        box.gameObject.AddComponent<AutoSize>().BoxCollider = box;
        // One frame lets AutoSize stretch the collider's width to the screen width while keeping
        // its height of 2.
        EngineHost.Frame();
        Assert.Equal(new Vector2(high.x - low.x, 2f), box.size);
    }

    [Fact]
    public void BalancingToolsRewriteTheBallCurvesAndExportThem()
    {
        Launch(1);
        BallSetupHelper helper = Get<BallSetupHelper>("Balls");
        string log = Play.CaptureLog(() =>
        {
            // Both helpers write to the log as they rewrite the curves; the log is checked below
            // for the "1: " lines.
            helper.SetupCost();
            helper.SetupPower();
        });
        Ball[] balls = Game.GetBalls();
        // Base costs grow by a factor of 16 per ball and base values by 7, while the tap's base
        // cost stays at 10.
        Assert.Equal(new double[] { 15, 240, 3840 }, balls.Select(b => b.Upgrade.BaseCost));
        Assert.Equal(new double[] { 1, 7, 49 }, balls.Select(b => b.Upgrade.BaseValue));
        Assert.Equal(10, Game.Tap.Upgrade.BaseCost);
        Assert.Contains("1: 15, 240, 3840, ", log);
        Assert.Contains("1: 1, 7, 49, ", log);

        ExportedUpgradeData tap = new ExportedUpgradeData(Game.Tap);
        // The exported cost multiplier equals the upgrade's base cost, 10 for the tap and 240 for
        // the second ball.
        Assert.Equal(("Tap Cost", 1.15f, 10.0), (tap.Cost.Name, tap.Cost.Power, tap.Cost.Multiplier));
        Assert.Equal(("Tap Power", 1.0, 1.0, 12f), (tap.Power.Name, tap.Power.Linear, tap.Power.Constant, tap.Power.Speed));
        ExportedUpgradeData ball = new ExportedUpgradeData(balls[1]);
        Assert.Equal(("Fast ball Cost", 1.18f, 240.0), (ball.Cost.Name, ball.Cost.Power, ball.Cost.Multiplier));
        Assert.Equal(("Fast ball Power", 3.0, 7.0, 7f), (ball.Power.Name, ball.Power.Linear, ball.Power.Constant, ball.Power.Speed));
    }

    [Fact]
    public void TranslationsParseFromTabsAndAbTestsSimulateTheirShares()
    {
        LocalizedString text = ScriptableObject.CreateInstance<LocalizedString>();
        text.keys = "Hello\tBonjour";
        text.Parse();
        Assert.Equal("Hello", text.GetTranslation(SystemLanguage.English));
        Assert.Equal("Bonjour", text.GetTranslation(SystemLanguage.French));
        Assert.Null(text.GetTranslation(SystemLanguage.German));
        // Parse consumes keys, leaving it empty; each tab-separated column is mapped in order to
        // English then French, and any other language yields null.
        Assert.Equal(string.Empty, text.keys);

        ABTestManager.Instance.CreateABTest("Rare", 0.2f, () => { });
        ABTestManager.Instance.CreateABTest("Common", 0.8f, () => { });
        string log = Play.CaptureLog(() => ABTestManager.Instance.SimulateABTest(2000));
        // Captures each test name with its user count and event count from the simulation log.
        var shares = Regex.Matches(log, @"(\w+): (\d+) \(.*\) - events: (\d+)").ToDictionary(
            m => m.Groups[1].Value, m => (users: int.Parse(m.Groups[2].Value), events: int.Parse(m.Groups[3].Value)));
        Assert.Equal(2000, shares["Rare"].users + shares["Common"].users);
        // With shares 0.2 and 0.8 over 2000 users the rare test expects about 400 users, so 300 to
        // 500 allows for random spread.
        Assert.InRange(shares["Rare"].users, 300, 500);
        Assert.Equal(shares["Rare"].users, shares["Rare"].events);
        Assert.InRange(shares["Common"].events, 300, 500);
    }

    [Fact]
    public void LevelRowsSpawnPointsAndTimedObjectsWorkOnTheirOwnObjects()
    {
        Launch(1);
        WaitFor(Play.FirstLevelCreated, 2f);
        Block template = Play.Blocks()[0];
        // Snapshot of the first level's blocks, so later blocks can be isolated with Except.
        Block[] level = Play.Blocks();

        LevelManager rows = new GameObject("LevelManager").AddComponent<LevelManager>();
        rows.BlockPrefab = template;
        rows.BlockSpawningChance = 1f;
        rows.GenerateLevel(3);
        // With spawn chance 1 the row of life-3 blocks has five members; one is destroyed so the
        // count below is 4.
        Object.Destroy(Play.Blocks().Except(level).First().gameObject);
        EngineHost.Frame();
        rows.GenerateLevel(4);
        Block[] made = Play.Blocks().Except(level).ToArray();
        // Generating the next row moves existing blocks down to y 4 while the new life-4 row
        // appears at y 5.7 in five slots 1.7 apart.
        Assert.All(made.Where(b => b.GetLife() == 3), b => Assert.Equal(4f, b.transform.position.y, 3));
        Assert.Equal(new[] { -3.4f, -1.7f, 0f, 1.7f, 3.4f }.Select(x => (x, 5.7f, 4.0)),
            made.Where(b => b.GetLife() == 4).Select(b => ((float)System.Math.Round(b.transform.position.x, 3), (float)System.Math.Round(b.transform.position.y, 3), b.GetLife())).OrderBy(p => p.Item1));
        Assert.Equal(4, made.Count(b => b.GetLife() == 3));

        GameObject slots = new GameObject("Slots");
        // Inactive so SpawnPoints is assigned before the spawner starts filling slots.
        slots.SetActive(false);
        BlockSpawnPoints spawner = slots.AddComponent<BlockSpawnPoints>();
        spawner.BlockPrefab = template;
        spawner.SpawnPoints = new[] { -3f, 0f, 3f }.Select(x => new GameObject("Slot") { transform = { position = new Vector3(x, -1.9f) } }.transform).ToArray();
        slots.SetActive(true);
        EngineHost.Run(0.1f);
        Block[] filled = spawner.SpawnPoints.Select(p => Play.Blocks().Single(b => b.transform.position == p.position)).ToArray();
        Assert.All(filled, b => Assert.Equal(10, b.GetLife()));
        // A touch of 100 destroys the middle block, and the spawner refills its slot with a
        // different block.
        filled[1].OnBlockTouch(100);
        EngineHost.Run(0.1f);
        Assert.Single(Play.Blocks(), b => b.transform.position == spawner.SpawnPoints[1].position && b != filled[1]);
        // Worked: 5 life-4 blocks plus 4 remaining life-3 blocks give 9, plus 3 spawn-point
        // blocks.
        Assert.Equal(level.Length + 9 + 3, Play.Blocks().Length);

        TempObject temp = new GameObject("Temp").AddComponent<TempObject>();
        temp.Duration = 0.3f;
        GameObject touch = new GameObject("Touch");
        touch.AddComponent<SpriteRenderer>();
        touch.AddComponent<TouchEffect>().Duration = 0.5f;
        EngineHost.Frame();
        // A TouchEffect starts near scale 0.3, grows and fades over its Duration, then destroys
        // its object.
        Assert.InRange(touch.transform.localScale.x, 0.3f, 0.35f);
        EngineHost.Run(0.15f);
        Assert.InRange(touch.transform.localScale.x, 0.4f, 0.99f);
        Assert.InRange(touch.GetComponent<SpriteRenderer>().color.a, 0.05f, 0.95f);
        EngineHost.Run(0.45f);
        // Unity's overloaded == reports destroyed objects as null.
        Assert.True(touch == null);
        Assert.True(temp != null);
        // The TempObject outlived its 0.3 duration untouched; only StartCountdown starts its
        // timer, ending it between 0.1 and 0.45 seconds later.
        temp.StartCountdown();
        EngineHost.Run(0.1f);
        Assert.True(temp != null);
        EngineHost.Run(0.35f);
        Assert.True(temp == null);
    }
}
