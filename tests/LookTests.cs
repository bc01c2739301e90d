/*
 * Drives the settings tab's look editors and checks what they change on balls, blocks, previews
 * and the camera background. LaunchOnSettings launches a scene, optionally buys the first ball so
 * Balls/Ball1 exists, and opens the settings tab. The tests then click editor entries by clone
 * index and compare sprite names and colours. A pick in the sprite or colour editor closes that
 * editor and updates both the live objects and the settings previews. Block settings also reach
 * blocks spawned later. Salmon is the colour expected from preset 2 in both the ball and
 * background tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LookTests : GameTest
{
    private const string Settings = "Canvas/BottomBar/Tabs/Settings/";
    private const string Sprites = "Canvas/SpriteEditor/Sprites/SpriteEditorBtn(Clone)";
    private const string Presets = "Canvas/ColorEditor/Presets/ColorEditorBtn(Clone)";
    private const string Picker = "Canvas/ColorEditor/ColorPicker/";
    private static readonly Color Salmon = new Color(1f, 0.3f, 0.3f, 1f);

    private void LaunchOnSettings(int scene = 1, bool withBall = false)
    {
        Launch(scene);
        if (withBall)
        {
            // Buying upgrade 1 creates Ball1, which the ball tests read.
            Click(Content + "UpgradeUI(Clone)[1]/BuyButton");
        }
        Click("Canvas/BottomBar/TabButtons/SettingsButton");
    }

    /// <summary>
    /// The scene is searched again on each access, so counts taken before and after a spawn differ.
    /// </summary>
    private static Block[] Blocks => Object.FindObjectsOfType<Block>();

    private static SpriteRenderer Look(Block block) => block.GetComponentInChildren<SpriteRenderer>();

    [Fact]
    public void BallSpriteAndColourEditorsChangeTheBallsAndThePreviews()
    {
        LaunchOnSettings(1, true);
        SpriteRenderer ball = Get<SpriteRenderer>("Balls/Ball1");

        Click(Settings + "BallSprite");
        Click(Sprites + "[2]");
        Click(Settings + "BallColor");
        Click(Presets + "[2]");

        // Sprite button [2] is expected to give "Heart", on the ball and in the preview alike.
        Assert.Equal("Heart", ball.sprite.name);
        Assert.Equal("Heart", Get<Image>(Settings + "BallSprite/Preview").sprite.name);
        Assert.Equal(Salmon, ball.color);
        Assert.Equal(Salmon, Get<Image>(Settings + "BallColor/Preview").color);
        Assert.False(Find("Canvas/SpriteEditor").activeSelf);
        Assert.False(Find("Canvas/ColorEditor").activeSelf);
    }

    [Fact]
    public void PickerCombinesItsFourSlidersCancelKeepsAndTheBlankChoicesRestoreTheDefaults()
    {
        LaunchOnSettings(1, true);
        SpriteRenderer ball = Get<SpriteRenderer>("Balls/Ball1");
        Color mixed = new Color(0.2f, 0.4f, 0.6f, 0.8f);

        Click(Settings + "BallColor");
        // Assigning Slider.value raises onValueChanged, so the picker preview updates without a
        // drag and combines all four channels.
        Get<Slider>(Picker + "Red/Slider").value = mixed.r;
        Get<Slider>(Picker + "Green/Slider").value = mixed.g;
        Get<Slider>(Picker + "Blue/Slider").value = mixed.b;
        Get<Slider>(Picker + "Alpha/Slider").value = mixed.a;
        Assert.Equal(mixed, Get<Image>(Picker + "Preview").color);
        Click("Canvas/ColorEditor/Apply");
        Assert.Equal(mixed, ball.color);

        Click(Settings + "BallColor");
        Get<Slider>(Picker + "Red/Slider").value = 1f;
        // Red is moved to 1 and then cancelled, so the ball must keep the applied mix.
        Click("Canvas/ColorEditor/Cancel");
        Assert.Equal(mixed, ball.color);

        Click(Settings + "BallColor");
        // On reopening, the sliders start from the last applied colour.
        Assert.Equal(mixed.r, Get<Slider>(Picker + "Red/Slider").value);
        // Preset 0 and sprite 0 are the blank choices. Sprite 3 is picked in between so that
        // choosing sprite 0 is an actual change.
        Click(Presets + "[0]");
        Click(Settings + "BallSprite");
        Click(Sprites + "[3]");
        Click(Settings + "BallSprite");
        Click(Sprites + "[0]");
        // The blank choices give the ball (0.3, 0.8, 1, 1) and the "Ball" sprite, while the colour
        // preview turns plain white.
        Assert.Equal(new Color(0.3f, 0.8f, 1f, 1f), ball.color);
        Assert.Equal("Ball", ball.sprite.name);
        Image colorPreview = Get<Image>(Settings + "BallColor/Preview");
        Assert.Equal(Color.white, colorPreview.color);
        Assert.Equal("Ball", colorPreview.sprite.name);
    }

    [Fact]
    public void BlockSpriteLifeTextAndColourByLifeFollowTheSettings()
    {
        LaunchOnSettings(2);
        Block block = Blocks.First();
        // Recorded before any setting changes, as the block's colour at full life.
        Color full = Look(block).color;

        Click(Settings + "BlockSprite");
        Click(Sprites + "[1]");
        Assert.Equal("Star", Look(block).sprite.name);
        Assert.Equal("Star", Get<Image>(Settings + "BlockSprite/Preview").sprite.name);

        // Each click flips one check: this pair turns text and colour-by-life off, and the pair
        // below turns them back on.
        Click(Settings + "BlockText");
        Click(Settings + "BlockColor");
        Assert.False(block.Text.gameObject.activeSelf);
        Assert.Equal(Color.white, Look(block).color);
        Assert.Equal("CheckOff", Get<Image>(Settings + "BlockText/Check").sprite.name);
        Assert.Equal("CheckOff", Get<Image>(Settings + "BlockColor/Check").sprite.name);

        Click(Settings + "BlockText");
        Click(Settings + "BlockColor");
        Assert.True(block.Text.gameObject.activeSelf);
        Assert.Equal(full, Look(block).color);
        Assert.Equal("CheckOn", Get<Image>(Settings + "BlockText/Check").sprite.name);

        EngineHost.Touch(Camera.main.WorldToScreenPoint(block.transform.position));
        EngineHost.Frame();
        // One tap takes part of the life, so the fraction lies strictly between 0 and 1. For a
        // 10-life block hit for 1, the colour must equal ColorGradient.Evaluate(0.9).
        float life = (float)(block.GetLife() / block.GetMaxLife());
        Assert.InRange(life, 0.01f, 0.99f);
        Assert.Equal(block.ColorGradient.Evaluate(life), Look(block).color);
        Assert.NotEqual(full, Look(block).color);
    }

    [Fact]
    public void BlocksSpawnedLaterStartWithTheChosenLook()
    {
        LaunchOnSettings(2);
        int count = Blocks.Length;
        Click(Settings + "BlockSprite");
        Click(Sprites + "[4]");
        Click(Settings + "BlockText");
        Click(Settings + "BlockColor");

        // Waits up to 2 s for a new block, plus one frame so it can take the current settings
        // before it is inspected.
        WaitFor(() => Blocks.Length > count, 2f);
        EngineHost.Frame();

        Block block = Blocks.Last();
        Assert.Equal("Smiley", Look(block).sprite.name);
        Assert.False(block.Text.gameObject.activeSelf);
        Assert.Equal(Color.white, Look(block).color);
    }

    [Fact]
    public void BackgroundPresetsAndTheColourEditorColourTheCamera()
    {
        LaunchOnSettings();
        Image preview = Get<Image>(Settings + "Background/Preview");

        Click(Settings + "BackgroundColors/ColorButton(Clone)[1]");
        // Background colour button [1] gives the camera (0.1, 0.12, 0.3, 1).
        Assert.Equal(new Color(0.1f, 0.12f, 0.3f, 1f), Camera.main.backgroundColor);

        Click(Settings + "Background");
        Click(Presets + "[2]");
        Assert.Equal(Salmon, Camera.main.backgroundColor);
        Assert.Equal(Salmon, preview.color);

        Click(Settings + "Background");
        Click(Presets + "[0]");
        // Preset 0 resets the camera to black, and the preview goes back to the "Ball" sprite.
        Assert.Equal(Color.black, Camera.main.backgroundColor);
        Assert.Equal("Ball", preview.sprite.name);
    }
}
