// One short test a job of shared/jobs.md on the example's scene, then the rules the jobs rest on.
// The tests share the stand-in's static scene: one class, run one at a time, each on a new scene.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test builds its own scene, and Build
    /// clears the previous one.
    /// </summary>
    readonly Game game = Game.Build();
    Panel.Numb red => game.panel.numbs[0];
    Panel.Numb blue => game.panel.numbs[1];
    Bullet[] balls => Object.FindObjectsOfType<Bullet>();
    Line[] lines => Object.FindObjectsOfType<Line>();
    SpriteRenderer Sprite(int emitter) => game.agents[emitter].GetComponentInChildren<SpriteRenderer>();
    (bool, bool) holding => (game.slots[0].player.gameObject.activeSelf, game.slots[1].player.gameObject.activeSelf);

    /// <summary>
    /// Fails the test if Do rejects any command.
    /// </summary>
    void Run(params string[] commands) => Assert.All(commands, c => Assert.True(game.Do(c)));

    [Fact]
    public void EmittersShootAndShootFasterWhenGrown()
    {
        Run("wait 0.02");
        // x < −5 and y > −1 pick a ball from emitter A, not from the blue emitter at y −3 or from
        // B at x 1.
        var ball = balls.Single(b => b.transform.position.x < -5 && b.transform.position.y > -1);
        var v = ball.GetComponent<Rigidbody2D>().velocity;
        // Atan2(x, y) measures from +y toward +x, so 89 to 91 degrees means the ball flies almost
        // along +x.
        Assert.InRange(MathF.Atan2(v.x, v.y) / Mathf.Deg2Rad, 89, 91);
        // A speed of 5 is 250 × 0.02, and layer 9 is RedBalls.
        Assert.Equal((5, Game.Red, 9), (MathF.Round(v.magnitude, 3), ball.renderer.color, ball.gameObject.layer));
        Sprite(0).transform.localScale = Vector3.one * 2;
        Run("wait 1.7");
        Assert.Contains(balls, b => b.transform.position.x < -5 && b.transform.position.y > -1);
        Assert.InRange(Sprite(0).transform.localScale.x, 1.2f, 1.6f);
    }

    [Fact]
    public void GizmosDrawTwoYellowLinesPerEmitter()
    {
        var output = new System.IO.StringWriter();
        Console.SetOut(output);
        Run("gizmos");
        // Seven pieces mean six yellow lines, two for each of the three emitters.
        Assert.Equal(7, output.ToString().Split("RGBA(1.000, 1.000, 0.000, 1.000)").Length);
        // This is a 20-unit ray at 89 degrees from (−6, 0): −6 + 20·sin 89° ≈ 14.00 and 20·cos 89°
        // ≈ 0.35.
        Assert.Contains("DrawLine (-6.00, 0.00, 0.00) -> (14.00, 0.35, 0.00)", output.ToString());
    }

    [Fact]
    public void CaughtBallFadesAndScoresAgainAtAnEmitterOfItsColour()
    {
        Run("wait 0.7");
        var ball = balls.Single(b => b.hitPlayer);
        // Setting alpha to 0 on both sides compares only the RGB values, while the next line
        // checks the fade.
        Assert.Equal(Game.Red with { a = 0 }, ball.renderer.color with { a = 0 });
        Assert.InRange(ball.renderer.color.a, 0.8f, 0.99f);
        Run("wait 0.6");
        Assert.False(ball);
        // 12 is the starting 10 plus one point for the catch and one at emitter B, which is also
        // red.
        Assert.Equal(12, red.score);
        Assert.InRange(Sprite(1).transform.localScale.x, 1.29f, 1.3f);
    }

    [Fact]
    public void BallsScoreNothingAtTheirSpawnOrAnotherColourAndGoOffScreen()
    {
        Sprite(1).color = Game.Blue;
        Run("wait 3.1");
        // With B recoloured blue, red balls that reach B score nothing and leave its scale at 1.
        Assert.Equal((13, 1f), (red.score, Sprite(1).transform.localScale.x));
        Assert.Contains(balls, b => b.transform.position.y > 0.2f);
        Assert.DoesNotContain(balls, b => b.transform.position.x > 8 || b.transform.position.x > 1.5f && b.transform.position.y > -1);
    }

    [Fact]
    public void CatcherGrowsTintsAndScoresThenEasesBack()
    {
        Run("wait 0.7");
        var catcher = game.slots[0].player;
        // After 0.7 s the catcher has grown to 1.1 and its green is 0.22. Half a second later both
        // have eased to 1.08 and 0.39.
        Assert.Equal((1.1f, 0.22f, 11), (MathF.Round(catcher.transform.localScale.x, 2), MathF.Round(catcher.renderer.color.g, 2), red.score));
        Run("wait 0.5");
        Assert.Equal((1.08f, 0.39f), (MathF.Round(catcher.transform.localScale.x, 2), MathF.Round(catcher.renderer.color.g, 2)));
    }

    [Fact]
    public void ClickingTheEmptyEdgeSlotMovesTheCatcherNotOverTheUiAndBallsPassUncaught()
    {
        // This rect covers pixel (1016, 64), so the first click on slot 2 counts as over the UI
        // and is ignored.
        blue.toggle.screenRect = new Rect(1000, 50, 30, 30);
        // Pixel (384, 256) is world (−2, 0), which is slot 1 and already holds the catcher. Pixel
        // (1016, 64) is world (7.875, −3), inside slot 2.
        Run("mouse 384 256", "press 0", "release 0", "mouse 1016 64", "press 0", "release 0");
        Assert.Equal((true, false), holding);
        blue.toggle.screenRect = default;
        Run("mouse 1016 64", "press 0", "release 0", "wait 1.5");
        Assert.Equal((false, true), holding);
        var marker = game.slots[0].slot.transform;
        var scale = marker.localScale.x;
        Run("wait 0.1");
        Assert.True(marker.gameObject.activeSelf && marker.localScale.x != scale);
        // The balls now pass an empty slot 1. Uncaught, they leave the red score at 10 and B's
        // scale at 1.
        Assert.Equal((10, 1f), (red.score, Sprite(1).transform.localScale.x));
    }

    [Fact]
    public void DragsDrawStraightAndFreehandLinesChargingTheirLength()
    {
        // select 0 clears the selection and select 1 picks red. The drag runs from world (0, 2) to
        // (3, 2), a 3-unit line that costs 3 of red's 10 points.
        Run("select 0", "wait 0.1", "select 1", "mouse 512 384", "press 0", "mouse 704 384", "wait 0.1", "release 0");
        var line = lines.Single();
        Assert.Equal((3f, 7, Game.Red, 8), (Game.Length(line), red.score, line.GetComponent<LineRenderer>().startColor, line.gameObject.layer));
        // Button 1 follows the pointer from (0, −2) to (1, −2) to (1, −1): 2 units, which takes
        // red from 7 down to 5.
        Run("mouse 512 128", "press 1", "mouse 576 128", "wait 0.1", "mouse 576 192", "wait 0.1", "release 1");
        Assert.Equal((2f, 5, 12), (Game.Length(lines[1]), red.score, lines[1].GetComponent<LineRenderer>().positionCount));
    }

    [Fact]
    public void DrawingChargesWholeUnitsStopsWhenSpentAndBlinksAtZero()
    {
        // Pixel (50, 490) lies inside the red counter's rect, from 10 to 110 and from 480 to 504,
        // so no line is started.
        Run("mouse 50 490", "press 0", "wait 0.1", "release 0");
        Assert.Empty(lines);
        red.score = 3;
        // 160 pixels is 2.5 units, and only whole units are charged, so 3 points drop to 1.
        Run("mouse 512 384", "press 0", "mouse 672 384", "wait 0.1");
        Assert.Equal(1, red.score);
        Run("mouse 704 384", "wait 0.02", "mouse 768 384", "wait 0.1", "release 0", "press 0", "release 0");
        // With 3 points the line stops at 3 units, although the pointer moves on to world x 4.
        Assert.Equal((0, 3f), (red.score, Game.Length(lines.Single())));
        var alphas = Enumerable.Range(0, 25).Select(_ => { Time.RunFrame(); return red.text.color.a; }).ToList();
        Assert.Equal((0f, 1f), (alphas.Min(), alphas.Max()));
        // Re-enabled after each timeout, the blink starts anew and does not pile up.
        Run("select 2", "wait 30");
        Assert.InRange(Enumerable.Range(0, 25).Count(_ => { Time.RunFrame(); return blue.text.color.a == 0; }), 5, 6);
    }

    [Fact]
    public void ClickingALineGivesItsLengthBackUnlessItStays()
    {
        // Clicking world (1.5, 2), the middle of the new 3-unit line, refunds its 3 points.
        Run("mouse 512 384", "press 0", "mouse 704 384", "wait 0.1", "release 0", "mouse 608 384", "press 0", "release 0");
        Assert.Equal(10, red.score);
        Assert.DoesNotContain(lines, l => Game.Length(l) > 0);
        Run("mouse 512 320", "press 0", "mouse 704 320", "wait 0.1", "release 0");
        var line = lines.Single(l => Game.Length(l) > 0);
        // With destroyOnClick off, the clicked line stays and red keeps 7.
        line.destroyOnClick = false;
        Run("mouse 608 320", "press 0", "release 0", "wait 0.02");
        Assert.True(line);
        Assert.Equal(7, red.score);
    }

    [Fact]
    public void PanelShowsScoresSelectsAndCountsPoints()
    {
        Run("wait 0.02");
        Assert.Equal(("10", Game.Blue, red), (red.text.text, blue.text.color, game.panel.Selected));
        Run("select 2");
        Assert.Equal((blue, blue, null), (game.panel.Selected, game.panel.ByColor(Game.Blue), game.panel.ByColor(Color.white)));
        // Push adds a point to blue and Pop takes one from red.
        game.panel.Push(Game.Blue);
        game.panel.Pop(Game.Red);
        Assert.Equal((9, 1), (red.score, blue.score));
    }

    [Fact]
    public async Task ScoreServerGetsFourByteMessagesAndKeepalive()
    {
        // Port 0 lets the system choose a free port, which Networkin then uses.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Object.FindObjectOfType<Networkin>().port = ((IPEndPoint)listener.LocalEndpoint).Port;
        game.panel.Push(Game.Red);
        Networkin.Send("AB");
        Networkin.Send("TOOLONG");
        var accept = listener.AcceptTcpClientAsync();
        // 5.2 s of game time is 260 frames. The real delays give the socket time to connect and
        // send.
        while(Time.time < 5.2f)
        {
            Time.RunFrame();
            await Task.Delay(1);
        }
        var (stream, bytes, got) = ((await accept.WaitAsync(TimeSpan.FromSeconds(5))).GetStream(), new byte[4], "");
        stream.ReadTimeout = 5000;
        while(!got.EndsWith("ORBZ"))
        {
            stream.ReadExactly(bytes);
            got += Encoding.ASCII.GetString(bytes);
        }
        // Points of caught balls come between.
        Assert.Matches("^REDLAB\0\0(REDL)*ORBZ$", got);
        listener.Stop();
    }

    [Fact]
    public void MiddleDragPansAndWheelZoomsBetweenOneAndAHundred()
    {
        // 64 pixels of middle drag is 1 world unit, so the camera moves to x −1. A scroll of 2
        // takes the size from 4 to 2.
        Run("mouse 512 256", "press 2", "mouse 576 256", "wait 0.1", "release 2", "scroll 2");
        Assert.Equal((new Vector3(-1, 0, -10), 2f), (game.camera.transform.localPosition, game.camera.orthographicSize));
        Run("scroll 5");
        // The size stops at 1 and at 100, however far the wheel turns.
        Assert.Equal(1, game.camera.orthographicSize);
        Run("scroll -200");
        Assert.Equal(100, game.camera.orthographicSize);
    }

    [Fact]
    public void BlinkTogglesAlphaForItsTimeOrUntilDisabled()
    {
        var blink = blue.text.GetComponent<Blink>();
        blink.enabled = true;
        // Two frames in, the text is transparent, and 0.1 s later it is opaque again.
        Run("wait 0.04");
        Assert.Equal(Game.Blue with { a = 0 }, blue.text.color);
        Run("wait 0.1");
        Assert.Equal(Game.Blue, blue.text.color);
        Run("wait 2");
        Assert.False(blink.enabled);
        Assert.Equal(1, Enumerable.Range(0, 25).Min(_ => { Time.RunFrame(); return blue.text.color.a; }));
        // With blinkFor at 0, the blink is still enabled 3 s later.
        blink.blinkFor = 0;
        blink.enabled = true;
        Run("wait 3");
        Assert.True(blink.enabled);
    }

    [Fact]
    public void PulseScalesAroundItsStartScale()
    {
        // 120 frames is 2.4 s, and the scale is rounded to 3 places.
        var scales = Enumerable.Range(0, 120).Select(_ => { Time.RunFrame(); return MathF.Round(game.hints[0].transform.localScale.x, 3); }).ToList();
        Assert.Equal((0.9f, 1.1f), (scales.Min(), scales.Max()));
    }

    [Fact]
    public void HintFadesAndGoesAfterItsButton()
    {
        // Pressing button 1 fades only the right hint; 0.6 s later that hint is destroyed and the
        // left one remains.
        Run("press 1", "wait 0.5");
        Assert.Equal(0.48f, game.hints[1].GetComponentInChildren<SpriteRenderer>().color.a, 0.01f);
        Run("wait 0.6");
        Assert.Equal((true, false), ((bool)game.hints[0], (bool)game.hints[1]));
    }

    [Fact]
    public void PointerIsOverTheUiOnlyOverAnElement()
    {
        Run("mouse 50 490");
        Assert.True(MoreInput.IsOverUI());
        Run("mouse 512 256");
        Assert.False(MoreInput.IsOverUI());
    }
}
