/*
 * Checks ad and leaderboard output: when interstitials show, the in-house ad named by a
 * remote-config file and its downloaded image, an image that can't be read, and the score reported
 * at each game start. The config reaches Start through an environment variable. The image download
 * runs on its own clock, so the tests sleep and advance frames until a saved image file appears.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 12 and 13: ads and the leaderboard.
public class ServiceTests : GameTest
{
    [Fact]
    public void InterstitialsShowOnAStartAfterAScoreOver10AndFromTheSecondResumeButNotOverAPanel()
    {
        // Score 11 is over 10, so the first resume shows nothing and the second shows an
        // interstitial. None shows while settings is open, and replay shows one. The replay after
        // that starts from score 1 and shows none.
        Saved(11, 1, new BrickModel[0]);
        Start();

        Assert.DoesNotContain("interstitial", Play("pause", "resume"));
        Assert.Contains("[ads] interstitial shown", Play("pause", "resume"));
        Assert.DoesNotContain("interstitial", Play("click MainGameScene OnSettingClick", "wait 1", "pause", "resume"));
        Assert.Contains("[ads] interstitial shown", Play("click PanelSetting OnReplayClick", "wait 1"));
        Assert.DoesNotContain("interstitial", Play("click MainGameScene OnSettingClick", "wait 1", "click PanelSetting OnReplayClick", "wait 1"));
    }

    [Fact]
    public void TheInhouseAdFromRemoteConfigIsDownloadedAndShownWithItsNameAndLink()
    {
        Directory.CreateDirectory(SaveFolder);
        string image = Path.Combine(SaveFolder, "quest.png");
        File.WriteAllBytes(image, Convert.FromBase64String(Png));
        StartWithRemoteConfig(image);
        WaitForTheDownload();

        // With the image downloaded and one show allowed, the second resume opens the in-house ad
        // layer over the tutorial.
        Assert.Contains("open: LayerTutorial, LayerInhouseAds", Play("pause", "resume", "pause", "resume", "wait 1", "show"));
        Assert.Equal("Brick Quest", GameObject.Find("GameName").GetComponent<Text>().text);
        Assert.Equal((3, 2), (GameObject.Find("FullImage").GetComponent<Image>().sprite.texture.width, GameObject.Find("FullImage").GetComponent<Image>().sprite.texture.height));
        Assert.Contains("[open] market://details?id=com.example.quest", Play("click PanelInhouseAds OnDownloadClick"));
        Assert.DoesNotContain("LayerInhouseAds", Play("click PanelInhouseAds OnCloseClick", "wait 1", "show"));

        // The one show is used up, and the image is kept for the next start.
        Restart();
        // The restart runs without the remote config and its one show is used up: pausing and
        // resuming gives an interstitial, and the saved image is loaded again.
        Assert.Contains("[ads] interstitial shown", Play("pause", "resume"));
        Assert.NotNull(GameObject.Find("AdsManager").GetComponent<AdsManager>().TextureFullImage);
    }

    [Fact]
    public void AnInhouseAdImageThatCantBeHadLeavesTheBannerAndTheInterstitialAndIsFetchedAgainTheNextDay()
    {
        Directory.CreateDirectory(SaveFolder);
        string image = Path.Combine(SaveFolder, "gone.png");
        string played = StartWithRemoteConfig(image);
        // The failed read ends on its own clock; frames go on past it.
        Thread.Sleep(200);
        played += Play("wait 0.1");

        Assert.Contains("[ads] banner shown", played);
        played += Play("pause", "resume", "pause", "resume", "wait 1");
        Assert.Contains("[ads] interstitial shown", played);
        Assert.DoesNotContain("[error]", played);

        // A day later the image can be had, and that day's fetch downloads it.
        File.WriteAllBytes(image, Convert.FromBase64String(Png));
        string model = Path.Combine(SaveFolder, "inhouseads.savegame");
        InhouseAdsModel saved = JsonUtility.FromJson<InhouseAdsModel>(File.ReadAllText(model));
        // Moving LastDay to the day before makes the next start fetch the image again.
        saved.LastDay = DateTime.Now.AddDays(-1).ToString();
        File.WriteAllText(model, JsonUtility.ToJson(saved));
        Example.Quit();
        StartWithRemoteConfig(image);
        WaitForTheDownload();
        Assert.Single(Directory.GetFiles(SaveFolder, "*_png.savegame"));
    }

    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg==";

    // The download runs on its own clock: frames go on until the image is saved.
    void WaitForTheDownload()
    {
        // Up to 500 rounds of a 10 ms sleep and a 0.1 second frame, ending early once a saved
        // image file exists; if none appears, it simply returns to the asserts.
        for (int i = 0; i < 500 && Directory.GetFiles(SaveFolder, "*_png.savegame").Length == 0; i++)
        {
            Thread.Sleep(10);
            Play("wait 0.1");
        }
    }

    // Starts with a remote-config file, as the console would serve it, naming this image for one show.
    string StartWithRemoteConfig(string image)
    {
        string config = Path.Combine(SaveFolder, "remote.json");
        // new Uri turns the path into a file URI, and NumberShowAds is given as the string 1,
        // allowing one show.
        File.WriteAllText(config, $"{{\"LinkFullImage\": \"{new Uri(image)}\", \"GameName\": \"Brick Quest\", \"LinkStore\": \"com.example.quest\", \"NumberShowAds\": \"1\"}}");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG", config);
        try
        {
            return Start();
        }
        finally
        {
            // Cleared in finally so later starts in the same test, such as a Restart, run without
            // the remote config.
            Environment.SetEnvironmentVariable("REMOTE_CONFIG", null);
        }
    }

    [Fact]
    public void EachGameStartReportsTheLastScoreToItsModesBoard()
    {
        // The saved Ball X 25 score of 7 is reported to that mode's board when replay starts the
        // next game.
        Saved(7, 1, new BrickModel[0], mode: TypeMode.BALL_25);
        Assert.Contains("[leaderboard] signed in", Start());

        string replay = Play("click MainGameScene OnSettingClick", "wait 1", "click PanelSetting OnReplayClick", "wait 1");

        Assert.Contains("[leaderboard] score 7 reported to LEADERBOARD_ID_25_PLACEHOLDER", replay);
        Assert.Contains("[open] https://play.google.com/store/apps/developer?id=Sample+Developer", Play("click MainGameScene OnLeaderboardClick"));
    }
}
