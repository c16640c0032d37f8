/*
 * Drives the game scripts through Host.Run the way a player would. Each test picks a mode from the
 * menu, types clicks, taps, placements and contacts, then checks bodies, texts and the state text.
 * xUnit makes a new instance of the class for each test, so each test gets a fresh host, while
 * statics such as the turn counters, PlayerPrefs and the ad count carry over between tests.
 * Expected flick speeds are pixel distances times 1.5 times 0.05, at 16 pixels a world unit.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Plays the scripts through the example host, as a player does.
public class GameTests
{
    readonly Host host = new Host();

    /// <summary>
    /// Both helpers use GameObject.Find, which skips inactive objects, so asking for a switched-off
    /// object throws instead of giving a value.
    /// </summary>
    static Rigidbody2D Body(string name) => GameObject.Find(name).GetComponent<Rigidbody2D>();
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    Host Play(string mode, params string[] commands)
    {
        // The menu command works only from the menu scene, where each new host starts; its frame
        // loads the table before the other commands run.
        host.Run("menu " + mode);
        foreach (string command in commands)
            host.Run(command);
        return host;
    }

    [Fact]
    public void EscapeGoesBackToTheMenu()
    {
        Assert.Equal("MainMenu", Play("TwoPlayers", "key Escape").scene);
    }

    [Fact]
    public void ClickFlicksThePieceAndPassesTheTurn()
    {
        // Player1 shows at pixel (240, 40): 16 pixels a unit on a 480 x 800 screen.
        string state = Play("TwoPlayers").Run("click 240 600");
        // The click is 560 pixels from Player1's screen y of 40 to 600, and 560 × 1.5 × 0.05 gives
        // a y velocity of 42.
        Assert.Equal(new Vector2(0, 560 * 1.5f * 0.05f), Body("Player1").velocity);
        // Pixel (240, 600) is world (0, 12.5), since (600 - 400) / 16 = 12.5.
        Assert.Equal(new Vector2(0, 12.5f), (Vector2)GameObject.Find("spot").transform.position);
        Assert.Equal(new Vector2(0, 12.5f), (Vector2)GameObject.Find("Player1").GetComponent<LineRenderer>().positions[1]);
        Assert.Equal("Screen: 240 : 600\nWorld: 0 : 12.5", Text("Player1.posText"));
        Assert.StartsWith("turn: ", Text("Player1.countText"));
        // One click hands the turn over, so Flag2 and Player2's ring show.
        Assert.Contains("flag shown: Flag2; ring shown: Player2", state);
    }

    [Fact]
    public void SecondClickWaitsForHitAndIgnoresZeroAndRepeatedPoints()
    {
        Play("TwoPlayers", "click 240 600", "place Ball 0 0 0 20", "click 240 200");
        Assert.Equal(Vector2.zero, Body("Player2").velocity);
        host.Run("collide Ball Player2");
        // After the hit, a click at the point already used and a click at (0, 0) both leave
        // Player2 still; only the new point flicks it.
        host.Run("click 240 600");
        host.Run("click 0 0");
        Assert.Equal(Vector2.zero, Body("Player2").velocity);
        host.Run("click 240 200");
        Assert.NotEqual(Vector2.zero, Body("Player2").velocity);
    }

    [Fact]
    public void PieceOutOfTheFieldGoesBackToItsOwnSpot()
    {
        Play("TwoPlayers", "click 240 600", "place Player2 40 0 5 5", "place Player1 0 0 3 3", "click 240 200");
        Assert.Equal(new Vector2(0, 22.5f), (Vector2)GameObject.Find("Player2").transform.position);
        // Player2 is back at y 22.5 before its flick, so the gap is 200 - 760 = -560 pixels,
        // giving -42.
        Assert.Equal(new Vector2(0, -560 * 1.5f * 0.05f), Body("Player2").velocity);
        Assert.NotEqual(Vector2.zero, Body("Player1").velocity);
    }

    [Fact]
    public void TapCountsTurnsAndHeldFingerDoesNotFireAgain()
    {
        // The turn counters are static and keep their values from earlier tests, so the test
        // checks changes from these readings.
        int turn = Complete3PlayersController.turn, realTurn = Complete3PlayersController.realTurn;
        Play("TwoPlayers", "tap 240 600");
        Assert.Equal(turn + 1, Complete3PlayersController.turn);
        Assert.NotEqual(Vector2.zero, Body("Player1").velocity);
        // Two frames with the finger still down, its phase now Stationary, must not flick Player2.
        host.Run("frames 2");
        Assert.Equal(Vector2.zero, Body("Player2").velocity);
        host.Run("tap 240 200");
        Assert.Equal(turn + 2, Complete3PlayersController.turn);
        Assert.Equal(realTurn + 1, Complete3PlayersController.realTurn);
        Assert.NotEqual(Vector2.zero, Body("Player2").velocity);
        host.Run("lift");
        host.Run("tap 240 600");
        Assert.Equal(turn + 3, Complete3PlayersController.turn);
    }

    [Fact]
    public void ComputerWaitsForPlayer1ToSettleThenShootsAndGivesTheTurnBack()
    {
        // Ball beside Player2, not lined up: the move of about 5 units is scaled up to 10.
        Play("OnePlayer", "place Ball 5 22.5", "click 240 600", "click 100 100");
        Assert.Equal("Screen: 240 : 600\nWorld: 0 : 12.5", Text("Player1.posText"));
        while (Body("Player2").velocity == Vector2.zero)
            host.Run("frames 1");
        Assert.True(Body("Player1").velocity.magnitude < 1.5f);
        // Ten units are 160 pixels, so the expected speed is 160 × 1.5 × 0.05 = 12.
        Assert.Equal(10 * 16 * 1.5f * 0.05f, Body("Player2").velocity.magnitude, 3);
        Assert.Contains("flag shown: Flag1; ring shown: Player1", host.State());
        // The earlier click at (100, 100) left posText unchanged; now that the turn is back, the
        // same click is taken.
        host.Run("click 100 100");
        Assert.StartsWith("Screen: 100 : 100", Text("Player1.posText"));
    }

    [Theory]
    [InlineData(-25, -40)] // 46 units lined up: cut to 40
    [InlineData(18, -20)]  // 3 units lined up: raised to 20
    public void ComputerMoveIsScaledIntoItsRange(float ballY, float move)
    {
        Play("OnePlayer", $"place Ball 0 {ballY}", "click 240 600", "frames 1");
        // A move of -40 units gives -40 × 16 × 1.5 × 0.05 = -48, and a move of -20 gives -24.
        Assert.Equal(move * 16 * 1.5f * 0.05f, Body("Player2").velocity.y, 3);
    }

    [Fact]
    public void BallSlowsAndIsPutBackWhenItLeavesTheField()
    {
        Play("TwoPlayers", "place Ball 0 0 0 10", "frames 1");
        Assert.Equal(9.95f, Body("Ball").velocity.y, 4);
        host.Run("place Ball 70 0 3 3");
        host.Run("frames 1");
        Vector3 ball = GameObject.Find("Ball").transform.position;
        Assert.True(Mathf.Abs(ball.x) <= 5 && Mathf.Abs(ball.y) <= 3);
        Assert.Equal(Vector2.zero, Body("Ball").velocity);
    }

    [Fact]
    public void GoalsScoreAndFiveUpWins()
    {
        // A pickup is not a net: no sound plays, and the ball stays at y 24.
        Assert.Contains("sounds: ;", Play("TwoPlayers", "place Ball 0 24").Run("trigger Ball PickUp1"));
        Assert.Equal(new Vector2(0, 24), (Vector2)GameObject.Find("Ball").transform.position);
        string state = host.Run("trigger Ball NetDown");
        Assert.Contains("Ball.goalText: G O A L !!!", state);
        Assert.Contains("sounds: Goal", state);
        Assert.True(Mathf.Abs(GameObject.Find("Ball").transform.position.y) <= 3);
        for (int i = 0; i < 5; i++)
            host.Run("trigger Ball NetUp");
        // One goal in NetDown and five in NetUp give 5 : 1.
        Assert.Equal("Score: 5 : 1", Text("Ball.scoreText"));
        Assert.Equal("You win!", Text("Ball.winText"));
    }

    [Fact]
    public void ContactsPlayKickOrBounceAndClearTheGoalText()
    {
        Play("TwoPlayers", "trigger Ball NetUp");
        Assert.Contains("sounds: Kick", host.Run("collide Ball Player1"));
        Assert.Equal("", Text("Ball.goalText"));
        Assert.Contains("sounds: Bounce", host.Run("collide Ball NetUp"));
    }

    [Fact]
    public void AboutThreeGoalsInTenShowAnAd()
    {
        Play("TwoPlayers");
        // Seeded after the menu frame so that the run is repeatable; each answer's ad count covers
        // only that one command.
        Random.InitState(7);
        int ads = 0;
        for (int i = 0; i < 100; i++)
            if (host.Run("trigger Ball NetUp").EndsWith("ads shown: 1"))
                ads++;
        Assert.InRange(ads, 20, 40);
    }

    [Fact]
    public void CameraFollowsTheBallWithinLimits()
    {
        Assert.Contains("camera at (6.50, 7.50, -10.00)", Play("TwoPlayers", "place Ball 20 10").Run("frames 1"));
        Assert.Equal(new Vector3(25 * 0.55f, 25 * 1.05f, 30.5f), GameObject.Find("Flag2").transform.position);
        Assert.Equal(new Vector3(25 * 0.55f, -25 * 1.05f, 30.5f), GameObject.Find("Flag1").transform.position);
    }

    [Fact]
    public void TwelvePickUpsWin()
    {
        Play("TwoPlayers");
        for (int i = 1; i <= 12; i++)
            host.Run("trigger Player1 PickUp" + i);
        // Find skips inactive objects, so null means the last pickup is no longer an active
        // object.
        Assert.Null(GameObject.Find("PickUp12"));
        Assert.Equal(12, GameObject.Find("Player1").GetComponent<Complete3PlayersController>().count);
        Assert.Equal("You win!", Text("Player1.winText"));
    }

    [Fact]
    public void ShotReadOutShowsEachFrame()
    {
        Play("TwoPlayers", "place Ball 5 22.5", "frames 1");
        Assert.Equal("angG: 90\nderv: 90\nBlspd: 0\nspdDer: 0\ncompAng: 90", Text("Player1.winText"));
    }
}
