/*
 * Tests the main loop: tapping blocks, balls bouncing and hitting blocks, timed block spawns and
 * level progress, all through the Play helpers. Play searches the scene for blocks on each call,
 * turns a block's world position into a screen touch followed by one frame, and clears a level by
 * tapping the first remaining block. Lives adds up the remaining life of all blocks, so its drop
 * can be compared with the score the balls earned. In these tests scene 2 holds earnings in the
 * temporary score, while scene 1 pays into the score.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Helpers shared by T1's test classes: the blocks on screen and taps on them.</summary>
internal static class Play
{
    public static Block[] Blocks() => Object.FindObjectsOfType<Block>();

    public static void Tap(Block block)
    {
        EngineHost.Touch(Camera.main.WorldToScreenPoint(block.transform.position));
        EngineHost.Frame();
    }

    public static void TapAllDead()
    {
        // The 500-tap cap ends the loop even if blocks remain. The final frame lets destroyed
        // blocks leave the scene before Assert.Empty.
        for (int i = 0; i < 500 && Blocks().Length > 0; i++)
        {
            Tap(Blocks()[0]);
        }
        EngineHost.Frame();
        Assert.Empty(Blocks());
    }

    /// <summary>
    /// The first level is recognised by its block labelled "Tap\nhere".
    /// </summary>
    public static bool FirstLevelCreated() => Blocks().Any(b => b.Text.text == "Tap\nhere");

    public static double Lives() => Blocks().Sum(b => b.GetLife());

    /// <summary>What the action writes to standard error, where Debug.Log writes.</summary>
    public static string CaptureLog(Action act)
    {
        TextWriter old = Console.Error;
        StringWriter log = new StringWriter();
        // Standard error is swapped for a StringWriter and put back in finally, so a throwing
        // action still leaves it as it was.
        Console.SetError(log);
        try
        {
            act();
        }
        finally
        {
            Console.SetError(old);
        }
        return log.ToString();
    }
}

public class PlayTests : GameTest
{
    private const string Level = "Canvas/TopBar/Level";

    [Fact]
    public void TappingABlockPaysDamageAsScoreAndXpAndKillsItBelowOneLife()
    {
        Launch(2);
        WaitFor(() => Play.Blocks().Length > 0, 1f);
        Block block = Play.Blocks()[0];
        Assert.Equal("10", block.Text.text);

        for (int i = 0; i < 7; i++)
        {
            Play.Tap(block);
        }
        // Seven taps of 1 on a 10-life block leave "3" and put 7 into the temporary score. The
        // same 7 XP passes the 6.5 needed for level 2.
        Assert.Equal("3", block.Text.text);
        Assert.Equal("7", TextOf("Canvas/TopBar/TempScore"));
        Assert.Equal("Level 2", TextOf(Level));
        Assert.Contains(Object.FindObjectsOfType<FloatText>(), f => f.GetComponent<TextMeshPro>().text == "1");
        EngineHost.Run(0.3f);
        // After levelling up, 7 − 6.5 = 0.5 XP of the 8.45 needed for level 3 has been earned, so
        // the fill is about 0.059.
        Assert.Equal(0.5 / 8.45, Get<Image>("Canvas/TopBar/ProgressBar/Fill").fillAmount, 3);

        for (int i = 0; i < 3; i++)
        {
            Play.Tap(block);
        }
        // The frame after the last tap lets the dead block be destroyed, so it compares equal to
        // null and the temporary score reads 10.
        EngineHost.Frame();
        Assert.True(block == null);
        Assert.Equal("10", TextOf("Canvas/TopBar/TempScore"));
    }

    [Fact]
    public void BallsBounceInsideTheWallsAndHitBlocksForTheirPower()
    {
        Launch(1);
        WaitFor(Play.FirstLevelCreated, 2f);
        double lives = Play.Lives();
        Click(Content + "UpgradeUI(Clone)[1]/BuyButton");
        Rigidbody2D ball = Get<Rigidbody2D>("Balls/Ball1");
        Vector2 start = ball.velocity;
        // x runs from -4.5 to 4.5 and y from -2.6 to 6.4.
        Rect walls = new Rect(-4.5f, -2.6f, 9f, 9f);
        bool bounced = false;

        WaitFor(() =>
        {
            Assert.True(walls.Contains(ball.transform.position), "ball left the walls at " + ball.transform.position);
            // At speed 5 the dot product with the start velocity is 25 while the direction is
            // unchanged, so anything below 24.5 counts as a bounce.
            bounced |= Vector2.Dot(ball.velocity, start) < 4.9f * 5f;
            return bounced && Game.GetScore() > 0;
        }, 45f);
        Assert.Equal(5f, ball.velocity.magnitude, 2);
        // The score must equal the life the balls removed, and must be a whole number.
        Assert.Equal(lives - Play.Lives(), Game.GetScore(), 6);
        Assert.Equal(Math.Round(Game.GetScore()), Game.GetScore(), 6);
    }

    [Fact]
    public void TimedBlocksOnlyAppearWhereTheyDoNotOverlap()
    {
        BlocksData saved = new BlocksData();
        foreach (float x in new[] { -4f, -2f, 0f, 2f, 4f })
        {
            foreach (float y in new[] { -2f, 0f, 2f, 4f, 5.9f })
            {
                // Two grid spots, (-2, 0) and (2, 4), are left empty, and the saved blocks have
                // life 3.
                if (!(x == -2f && y == 0f) && !(x == 2f && y == 4f))
                {
                    saved.Blocks.Add(new BlockData { Position = new Vector3(x, y), Life = 3, MaxLife = 3 });
                }
            }
        }
        PlayerData.SaveBlocks(saved);

        Launch(2);
        WaitFor(() => Play.Blocks().Length == 24, 1f);
        EngineHost.Run(1.6f);
        Block[] blocks = Play.Blocks();
        Assert.Equal(25, blocks.Length);
        // Freshly spawned blocks are told apart by life 10, and each must be more than 1.3 units
        // from every other block.
        foreach (Block fresh in blocks.Where(b => b.GetLife() == 10))
        {
            Assert.All(blocks.Where(b => b != fresh), b => Assert.True(Vector2.Distance(b.transform.position, fresh.transform.position) > 1.3f));
        }
    }

    [Fact]
    public void ALevelsBlocksAreMadeAndTheNextLevelFollowsWhenAllDie()
    {
        // The subscriber count is taken before launch so that dead blocks can be shown to
        // unsubscribe.
        int listening = BlockSpriteManager.OnSpriteChange?.GetInvocationList().Length ?? 0;
        string log = Output(() =>
        {
            Launch(1);
            WaitFor(Play.FirstLevelCreated, 2f);
            Block[] blocks = Play.Blocks();
            Assert.InRange(blocks.Length, 4, 7);
            Assert.Equal(40, Play.Lives(), 4);
            Assert.Single(blocks, b => b.Text.text == "Tap\nhere");
            // The expected score adds up each block's life rounded down.
            double paid = blocks.Sum(b => Math.Floor(b.GetLife()));

            Play.TapAllDead();
            // Dead blocks no longer listen to the block look settings.
            Assert.Equal(listening, BlockSpriteManager.OnSpriteChange?.GetInvocationList().Length ?? 0);
            Assert.Equal(paid.ToString(), TextOf("Canvas/TopBar/Score"));
            WaitFor(() => TextOf(Level) == "Level 2", 3f);
            // The second level's blocks total 52 life.
            Assert.Equal(52, Play.Lives(), 4);
            Assert.DoesNotContain(Play.Blocks(), b => b.Text.text == "Tap\nhere");
        });
        Assert.DoesNotContain("showInterstitialAd", log);
    }

    [Fact]
    public void CompletingLevelFiveShowsAFullScreenAdThenTheNextLevel()
    {
        BlocksData one = new BlocksData();
        one.Blocks.Add(new BlockData { Position = new Vector3(0f, 2f), Life = 1, MaxLife = 1 });
        // A saved level index of 4 with one 1-life block opens on "Level 5", which a single tap
        // clears.
        PlayerData.SaveLevelSystemData(new LevelSystemData { CurrentLevel = 4, BlocksData = one });
        Launch(1);
        Assert.Equal("Level 5", TextOf(Level));

        string log = Output(() =>
        {
            Play.TapAllDead();
            // A total life above 1 shows that the next level's blocks have been made.
            WaitFor(() => TextOf(Level) == "Level 6" && Play.Lives() > 1, 6f);
        });
        Assert.Contains("showInterstitialAd", log);
    }
}
