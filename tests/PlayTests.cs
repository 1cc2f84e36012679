/*
 * Plays the core turn through commands and direct drag calls, then reads the printed screen, the
 * bricks the brick manager exports and the balls under the ball layer. It covers a fresh start,
 * aiming and firing, brick hits, ball items, the wave at turn end and game over. Saved games set
 * up each board so that one turn's result can be traced.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// Jobs 1 to 6: start, aim and fire, bricks, ball items, turn end, game over.
public class PlayTests : GameTest
{
    [Fact]
    public void StartIsANewGameInBallX1WithTheTutorialOnFirstLaunchOnly()
    {
        string start = Start();
        string screen = Play("show");

        Assert.Contains("[ads] banner shown", start);
        Assert.Contains("[leaderboard] signed in", start);
        Assert.Contains("ScoreText: Score: 1", screen);
        Assert.Contains("NumberBallText: X 1", screen);
        Assert.Contains("ModeText: Ball X 1", screen);
        Assert.Contains("open: LayerTutorial", screen);
        Assert.Single(Balls());
        Assert.All(Bricks(), b => Assert.Equal((7, 1), (b.Row, b.HP)));

        // The tutorial opens on the first launch only; a restart in the same save folder shows no
        // open layer.
        Restart();
        Assert.Contains("open: none", Play("show"));
    }

    [Fact]
    public void AimIsClampedNearTheBottomAndTheBallsFireOneAfterAnother()
    {
        Saved(5, 3, new BrickModel[0]);
        Start();
        var game = GameObject.Find("GameController").GetComponent<GameController>();

        // Dragging from (0, -300) to (-300, -330) goes below the limit line, so the arrow runs
        // from the ball at (0, -318) to (-375, -232): length of (375, 86), about 384.7, leaning
        // left.
        game.OnBeginDrag(new PointerEventData { position = new Vector2(0, -300) });
        game.OnDrag(new PointerEventData { position = new Vector2(-300, -330) });
        var arrow = (RectTransform)GameObject.Find("Arrow").transform;
        // Aimed below the limit line, the arrow runs from the ball to (-375, -232).
        Assert.Equal(new Vector2(375, 86).magnitude, arrow.sizeDelta.y, 1);
        Assert.True(arrow.localEulerAngles.z > 0);

        // Releasing removes the arrow and fires only the first of the three balls, along (-375,
        // 86); a second one is moving 0.1 seconds later.
        game.OnEndDrag(new PointerEventData { position = new Vector2(-300, -330) });
        Assert.Null(GameObject.Find("Arrow"));
        var moving = Balls().Where(b => b.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic).ToList();
        Assert.Single(moving);
        Vector2 direction = moving[0].GetComponent<Rigidbody2D>().velocity.normalized;
        Assert.Equal(new Vector2(-375, 86).normalized.x, direction.x, 3);
        Assert.Equal(new Vector2(-375, 86).normalized.y, direction.y, 3);

        Play("wait 0.1");
        Assert.Equal(2, Balls().Count(b => b.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic));
    }

    [Fact]
    public void EachHitTakesOneHpAndABrickAtZeroLeavesTheBoard()
    {
        // After the turn the 1 HP brick on row 2 is gone, and the 3 HP brick has lost one HP and
        // moved down to row 5; the HP filter leaves out the new wave's stronger bricks.
        Saved(10, 2, new[] { Brick(2, 3, 1), Brick(6, 3, 3) });
        Start();

        string turn = Play("click PanelTutorial OnCloseClick", "drag 0 -300 0 0", "wait 4");

        Assert.True(Count(turn, "[sound] select_block") >= 2);
        var old = Bricks().Where(b => b.HP <= 3).ToList();
        Assert.Equal((5, 3, 2), (old.Single().Row, old.Single().Col, old.Single().HP));
    }

    [Fact]
    public void BallItemsHitOrReachingTheBottomRowGiveABallEach()
    {
        // One ball plus one for each of the two items, one hit and one reaching the bottom row,
        // gives 3.
        Saved(10, 1, new BrickModel[0], new[] { new BallItemModel { Row = 3, Col = 3 }, new BallItemModel { Row = 1, Col = 0 } });
        Start();

        string turn = Play("click PanelTutorial OnCloseClick", "drag 0 -300 0 0", "wait 4");

        Assert.Contains("[sound] get_score", turn);
        Assert.Equal(3, Balls().Count);
        Assert.Contains("NumberBallText: X 3", Play("show"));
    }

    [Fact]
    public void WhenEveryBallIsBackANewWaveComesInAllMovesDownAndTheScoreGoesUp()
    {
        // Score 4 becomes 5 and the record follows it. The brick moves to row 4 with 3 HP and the
        // item to row 3, column 6. The new wave fills row 7 with 5 HP, and the ball is back at y
        // -318.
        Saved(4, 1, new[] { Brick(5, 0, 3) }, new[] { new BallItemModel { Row = 4, Col = 6 } });
        Start();

        Play("click PanelTutorial OnCloseClick", "drag 0 -300 0 0", "wait 4");

        string screen = Play("show");
        Assert.Contains("ScoreText: Score: 5", screen);
        Assert.Contains("RecordText: Record: 5", screen);
        Assert.Contains("row 4:   3", screen);
        Assert.Contains("row 3:   .   .   .   .   .   .   o", screen);
        Assert.All(Bricks().Where(b => b.HP != 3), b => Assert.Equal((7, 5), (b.Row, b.HP)));
        Assert.Equal(-318, Balls().Single().transform.localPosition.y);
    }

    [Fact]
    public void ABrickReachingTheBottomRowEndsTheGameOnceAndReplayStartsAnew()
    {
        // Both 50 HP bricks stand on row 1, so moving down puts them on the bottom row: the game
        // ends once and the board is cleared.
        Saved(20, 1, new[] { Brick(1, 0, 50), Brick(1, 6, 50) });
        Start();

        string end = Play("click PanelTutorial OnCloseClick", "drag 0 -300 0 0", "wait 4");

        Assert.Equal(1, Count(end, "[sound] end_game"));
        Assert.Equal(1, Count(end, "Game Over"));
        Assert.Empty(Bricks());
        Assert.True(GameObject.Find("GameOverText").activeInHierarchy);

        // Replay after game over starts anew with one ball; replaying again at once, without
        // waiting, still leaves a single ball.
        Play("click PanelSetting OnReplayClick", "wait 1");
        Assert.Contains("ScoreText: Score: 1", Play("show"));
        Assert.Single(Balls());

        Play("click MainGameScene OnSettingClick", "click PanelSetting OnReplayClick");
        Assert.Single(Balls());
    }
}
