/*
 * Drives the game with Program.BuildScene and Scene.Frame, one fixed step per frame, and checks
 * the score text, the zones, the balls and the tilter angles. Each test builds a fresh scene,
 * finds its scripts by object name, then plays frames through the helpers. PlayUntil plays frames
 * until the text starts with the given prefix and fails after MAX_FRAMES.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so every test stays in this one class, whose tests xunit runs one
// at a time, each on a new scene.
public class GameTests {
    private const float FRAME = 1f / 60;
    /// <summary>
    /// 60 * 600 = 36000 frames, ten minutes of game time at FRAME, bounds each loop that waits on
    /// the game.
    /// </summary>
    private const int MAX_FRAMES = 60 * 600;

    /// <summary>
    /// Field initializers run in order, so the scene must be built here before the Find calls below
    /// can see its objects.
    /// </summary>
    private readonly Seesaw[] tilters = Program.BuildScene();
    private readonly Text text = GameObject.Find("Score Text").GetComponent<Text>();
    private readonly Score score = GameObject.Find("Score Text").GetComponent<Score>();
    private readonly ZoneSpawner zoneSpawner = GameObject.Find("Zone Spawner").GetComponent<ZoneSpawner>();
    /// <summary>
    /// The ball prefab is kept out of Scene.objects, so Find can't reach it; it is read from the
    /// spawner's field instead.
    /// </summary>
    private readonly GameObject ballPrefab = GameObject.Find("Ball Spawner").GetComponent<BallSpawner>().ballPrefab;

    /// <summary>
    /// No keys are passed, so no key is held in these frames.
    /// </summary>
    private static void Frames(int count) {
        for (int i = 0; i < count; i++) Scene.Frame(FRAME);
    }

    private void PlayUntil(string textStart) {
        // The text is checked before each frame, so no frame is played if it already matches.
        for (int i = 0; !text.text.StartsWith(textStart); i++) {
            Assert.True(i < MAX_FRAMES, "no \"" + textStart + "\" after " + MAX_FRAMES + " frames");
            Scene.Frame(FRAME);
        }
    }

    private static GameObject[] Tagged(string tag) {
        return Scene.objects.Where(o => o.tag == tag).ToArray();
    }

    private static Ball[] Balls() {
        // Only scene objects count, so the prefab is never listed as a ball.
        return Scene.objects.Select(o => o.GetComponent<Ball>()).Where(b => b != null).ToArray();
    }

    private static (float, float)[] Positions(string tag) {
        return Tagged(tag).Select(o => (o.transform.position.x, o.transform.position.y)).ToArray();
    }

    [Fact]
    public void StartScreenShowsTheInstructionsAndDropsNothing() {
        Frames(60);
        Assert.Equal("Control the tilters using the key pairs: \"QW\", \"OP\", \"ZX\", \"NM\", \"GH\".  Press [ENTER] to continue", text.text);
        Assert.Empty(Balls());
    }

    [Fact]
    public void EnterStartsLevelOneAndBallsFallAboutTenASecond() {
        // Return is held for this one frame only.
        Scene.Frame(FRAME, KeyCode.Return);
        Frames(60);
        Assert.Equal("Level 1 Progress: 0.0%", text.text);
        GameObject zone = Assert.Single(Tagged("WinningObject"));
        Assert.Equal((0f, -4.5f), (zone.transform.position.x, zone.transform.position.y));
        Assert.Equal((2f, 1f), (zone.transform.localScale.x, zone.transform.localScale.y));
        // 60 frames is one second of falling balls, allowed one either way.
        Assert.InRange(Balls().Length, 9, 11);
        Assert.All(Balls(), b => Assert.InRange(b.transform.position.x, -4.9f, 4.9f));
    }

    [Fact]
    public void EachKeyTurnsItsOwnTilterSixDegreesAFrame() {
        Scene.Frame(FRAME, KeyCode.Q);
        // Left keys add 6 and right keys subtract 6: tilter 1 reaches 12 after two Q frames, P
        // gives -6, Z with X cancel to 0, N gives 6 and H gives -6.
        Scene.Frame(FRAME, KeyCode.Q, KeyCode.P, KeyCode.Z, KeyCode.X, KeyCode.N, KeyCode.H);
        Assert.Equal(new[] { 12f, -6f, 0f, 6f, -6f }, tilters.Select(t => t.transform.eulerAngles.z));
    }

    [Fact]
    public void OnlyABallThatTouchedAWinningZoneAloneScoresOnceItFallsOut() {
        // Colliders ignore z. This zone spans x -4..4 and y -5..-4; the losing one at (2, -1)
        // spans x 1.5..2.5, so only the ball at x 2 crosses it.
        Object.Instantiate(zoneSpawner.winningZonePrefab, new Vector3(0, -4.5f, 1), Quaternion.identity).transform.localScale = new Vector3(8, 1, 1);
        Object.Instantiate(zoneSpawner.losingZonePrefab, new Vector3(2, -1, 1), Quaternion.identity);
        GameObject winner = Object.Instantiate(ballPrefab, new Vector3(-2, 0, 0), Quaternion.identity);
        GameObject tainted = Object.Instantiate(ballPrefab, new Vector3(2, 0, 0), Quaternion.identity);
        for (int i = 0; Balls().Length > 0; i++) {
            Assert.True(i < MAX_FRAMES, "the balls never fell out");
            Assert.Equal(0f, score.GetPercentage());
            Scene.Frame(FRAME);
        }
        // One scored ball out of 67 is 100 / 67, about 1.49%.
        Assert.Equal(100f / 67, score.GetPercentage(), 0.001f);
        // Both went in the frame that took them below -5.3.
        Assert.All(new[] { winner, tainted }, b => Assert.InRange(b.transform.position.y, -5.6f, -5.3f));
    }

    [Fact]
    public void ProgressTextFillsAt67ScoredBallsAndStopsAt100() {
        Scene.Frame(FRAME, KeyCode.Return);
        score.IncrementBalls(33);
        Scene.Frame(FRAME);
        // 33 of 67 is 49.25%, shown to one decimal as 49.3.
        Assert.Equal("Level 1 Progress: 49.3%", text.text);
        score.IncrementBalls(34);
        Scene.Frame(FRAME);
        Assert.Equal("Level 1 Progress: 100.0%", text.text);
        // Balls past 67 keep the percentage at 100.
        score.IncrementBalls(100);
        Assert.Equal(100f, score.GetPercentage());
    }

    [Fact]
    public void ThreeLevelsLeadToTheWinScreenAndEnterRestarts() {
        Scene.Frame(FRAME, KeyCode.Return);
        PlayUntil("Level 2 ");
        Assert.Equal(new[] { (0f, -4.5f) }, Positions("WinningObject"));
        Assert.Equal(new[] { (3f, -1f) }, Positions("LosingObject"));

        PlayUntil("Level 3 ");
        // Both of level 3's zones start at x -4 and move.
        Frames(60);
        Assert.Equal(new[] { -4.5f }, Positions("WinningObject").Select(p => p.Item2));
        Assert.Equal(new[] { 0f }, Positions("LosingObject").Select(p => p.Item2));
        Assert.All(Positions("WinningObject").Concat(Positions("LosingObject")), p => Assert.InRange(p.Item1, -3f, -2f));

        PlayUntil("You Win!");
        Assert.Equal("You Win! Credits: Alex Sample - Design and Programming, Jordan Example - Music, Press [ENTER] to restart", text.text);
        // Two seconds after the win screen, no zones or balls are left in the scene.
        Frames(120);
        Assert.Empty(Tagged("WinningObject").Concat(Tagged("LosingObject")));
        Assert.Empty(Balls());

        // KeypadEnter restarts like Return; the text is checked after one more frame with no keys.
        Scene.Frame(FRAME, KeyCode.KeypadEnter);
        Scene.Frame(FRAME);
        Assert.Equal("Level 1 Progress: 0.0%", text.text);
        Assert.Single(Tagged("WinningObject"));
    }

    [Fact]
    public void AMovingZoneCrossesInFiveSecondsAtItsHeightAndComesBack() {
        GameObject zone = Object.Instantiate(zoneSpawner.losingZonePrefab, new Vector3(-4, 2, 1), Quaternion.identity);
        zone.GetComponent<ZoneMover>().SetMoving(true);
        // 150 frames are 2.5 s, half of the 5 s crossing from x -4 to 4, so the zone is near x 0;
        // 300 more frames bring it back to -4.
        Frames(150);
        Assert.Equal(0f, zone.transform.position.x, 0.05f);
        Frames(150);
        Assert.Equal(4f, zone.transform.position.x, 0.05f);
        Assert.Equal(2f, zone.transform.position.y);
        Frames(300);
        Assert.Equal(-4f, zone.transform.position.x, 0.05f);
    }
}
