/*
 * Plays the menus through typed commands and checks the printed screen, the live balls and the
 * save folder. It covers switching modes with a record kept per mode, the settings buttons, the
 * remove-ads purchase, saving on pause and restoring at the next start, and how often the rate
 * prompt opens. Most tests write a save with Saved, start, then play one turn by closing the
 * tutorial, dragging and waiting four seconds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Jobs 7 to 11: mode, settings, remove ads, save and restore, rate prompt.
public class MenuTests : GameTest
{
    [Fact]
    public void BallX25StartsWith25BallsAndKeepsItsOwnRecord()
    {
        // The turn played next lifts this Ball X 1 score from 30 to 31, which comes back later as
        // the Ball X 1 record.
        Saved(30, 1, new BrickModel[0]);
        Start();
        Play("click PanelTutorial OnCloseClick", "drag 0 -300 0 0", "wait 4");

        // Choosing index 1 starts a Ball X 25 game at score 25 with 25 balls; its record reads 25,
        // not 31, and switching back to index 0 shows 31 again with a single ball.
        Play("click MainGameScene OnModeClick", "wait 1", "click ModeChoseLayer OnModeClick 1", "wait 1");
        string screen = Play("show");
        Assert.Contains("ScoreText: Score: 25", screen);
        Assert.Contains("NumberBallText: X 25", screen);
        Assert.Contains("ModeText: Ball X 25", screen);
        Assert.Contains("DescriptionText: Start game with 25 ball mode", screen);
        Assert.Contains("RecordText: Record: 25", screen);
        Assert.Equal(25, Balls().Count);
        Assert.DoesNotContain("DescriptionText", Play("wait 3", "show"));

        Play("click MainGameScene OnModeClick", "wait 1", "click ModeChoseLayer OnModeClick 0", "wait 1");
        Assert.Contains("RecordText: Record: 31", Play("show"));
        Assert.Single(Balls());
    }

    [Fact]
    public void SettingsResumeReplaySoundRateAndMoreGames()
    {
        Saved(8, 4, new[] { Brick(5, 0, 3) });
        Start();

        Assert.Contains("open: LayerSetting", Play("click MainGameScene OnSettingClick", "wait 1", "show"));
        // The line break right after LayerTutorial checks that it is the only open layer, so
        // closing settings left just the tutorial.
        Assert.Contains("open: LayerTutorial\n", Play("click PanelSetting OnCloseClick", "wait 1", "show"));
        Play("click MainGameScene OnSettingClick", "wait 1", "click PanelSetting OnReplayClick", "wait 1");
        // Replay drops the saved score of 8 and its 4 balls and starts over at score 1 with one
        // ball.
        Assert.Contains("ScoreText: Score: 1", Play("show"));
        Assert.Single(Balls());

        Play("click MainGameScene OnSettingClick", "wait 1");
        Assert.Contains("[open] market://details?id=YOUR_ID", Play("click PanelSetting OnRateClick"));
        Assert.Contains("LayerMoreGame", Play("click PanelSetting OnMoreGameClick", "wait 1", "show"));
        Assert.Contains("[open] market://details?id=YOUR_ID", Play("click PanelMoreGame On2048Click"));
        Play("click PanelMoreGame OnCloseClick", "wait 1", "click MainGameScene OnSettingClick", "wait 1");

        Assert.DoesNotContain("[sound]", Play("click PanelSetting OnSoundClick"));
        Restart();
        // Muted sound outlasts the restart: opening settings is silent and the sound-off icon is
        // present, and the next sound click is heard again.
        Assert.DoesNotContain("[sound]", Play("click MainGameScene OnSettingClick", "wait 1"));
        Assert.False(GameObject.Find("IconSoundOff") == null);
        Assert.Contains("[sound] button_click", Play("click PanelSetting OnSoundClick"));
    }

    [Fact]
    public void RemoveAdsIsUnpaidByDefaultAndWhenPaidTheAdsStopAlsoAtTheNextStart()
    {
        Start();
        string unpaid = Play("click MainGameScene OnSettingClick", "wait 1", "click PanelSetting OnNoAdsClick");
        Assert.Contains("[store] com.inhouse.brickbreaker.removeads: unpaid", unpaid);
        Assert.DoesNotContain("banner hidden", unpaid);

        // The store's answer is static, so finally sets it back to unpaid even if the assert
        // throws, keeping a paid answer out of later tests.
        UnityPurchasing.AnswerPaid(true);
        try
        {
            Assert.Contains("[ads] banner hidden", Play("click PanelSetting OnNoAdsClick"));
        }
        finally
        {
            UnityPurchasing.AnswerPaid(false);
        }
        // The store answers unpaid again here, yet the next start shows no banner and pausing and
        // resuming shows no ad, so the paid state is kept by the game itself.
        Assert.DoesNotContain("[ads]", Restart() + Play("pause", "resume", "pause", "resume"));
    }

    [Fact]
    public void PausingSavesAndTheNextStartRestoresTheGameOrStartsAnewAfterAGameOver()
    {
        Saved(6, 2, new[] { Brick(5, 0, 3), Brick(4, 6, 2) }, new[] { new BallItemModel { Row = 2, Col = 1 } }, TypeMode.BALL_25);
        Start();
        Play("click PanelTutorial OnCloseClick", "drag 0 -300 0 0", "wait 4", "pause");
        string file = Path.Combine(SaveFolder, "savedGames.abc");
        byte[] paused = File.ReadAllBytes(file);
        var bricks = Bricks().Select(b => (b.Row, b.Col, b.HP, b.IndexColor)).ToList();
        string before = Play("show");

        Restart();

        // The file written on pause is unchanged by the quit and the next start, and the restored
        // screen and bricks match what was shown before.
        Assert.Equal(paused, File.ReadAllBytes(file));
        Assert.Equal(before, Play("show"));
        Assert.Contains("ModeText: Ball X 25", before);
        Assert.Equal(bricks, Bricks().Select(b => (b.Row, b.Col, b.HP, b.IndexColor)));

        Example.Quit();
        // A save marked over makes the next start a new game at score 1 with one ball, ignoring
        // its score of 9, its 3 balls and its brick.
        Saved(9, 3, new[] { Brick(0, 3, 9) }, over: true);
        Start();
        Assert.Contains("ScoreText: Score: 1", Play("show"));
        Assert.Single(Balls());
    }

    [Fact]
    public void TheRatePromptOpensEveryNinthGameStartUntilAnswered()
    {
        Start();
        // One command per line, so copies joined and split again give Play a flat list.
        string replay = "click MainGameScene OnSettingClick\nwait 1\nclick PanelSetting OnReplayClick\nwait 1";
        Play(string.Join("\n", Enumerable.Repeat(replay, 7)).Split('\n'));
        Assert.DoesNotContain("LayerRate", Play("show"));
        // The first start plus eight replays make nine game starts, and the ninth opens the
        // prompt.
        Play(replay.Split('\n'));
        Assert.Contains("LayerRate", Play("show"));

        Play("click PanelRate OnLaterClick", "wait 1");
        // After Later, nine more starts open it again; after OK, nine more do not, though the help
        // button still opens it.
        Play(string.Join("\n", Enumerable.Repeat(replay, 9)).Split('\n'));
        Assert.Contains("LayerRate", Play("show"));

        Assert.Contains("[open] market://details?id=com.inhouse.brickbreaker2", Play("click PanelRate OnOkClick", "wait 1"));
        Play(string.Join("\n", Enumerable.Repeat(replay, 9)).Split('\n'));
        Assert.DoesNotContain("LayerRate", Play("show"));
        Assert.Contains("LayerRate", Play("click MainGameScene OnHelpClick", "wait 1", "show"));
    }
}
