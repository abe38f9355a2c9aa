// Does the editor's part of the game: builds the scene that the scripts look up, runs its frames in
// real time from the keyboard and prints what the screen would show. Ctrl+C quits.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    private const int FRAMES_PER_SECOND = 60;

    // The tilters' key pairs, left key first, in the order that Score.SetInstructions names them.
    private static readonly KeyCode[] TILT_KEYS = {
        KeyCode.Q, KeyCode.W, KeyCode.O, KeyCode.P, KeyCode.Z, KeyCode.X, KeyCode.N, KeyCode.M, KeyCode.G, KeyCode.H
    };

    // Replaces the scene with a new one and returns its five tilters.
    public static Seesaw[] BuildScene() {
        Scene.objects.Clear();
        GameObject scoreText = new GameObject("Score Text");
        scoreText.AddComponent<Text>();
        scoreText.AddComponent<Score>();

        GameObject ball = new GameObject("Ball", true);
        ball.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        ball.AddComponent<Ball>();
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<Collider2D>();
        GameObject ballSpawner = new GameObject("Ball Spawner");
        // Just above the view, which spans about -5..5 in x and y.
        ballSpawner.transform.position = new Vector3(0, 5.5f, 0);
        ballSpawner.AddComponent<BallSpawner>().ballPrefab = ball;

        ZoneSpawner zoneSpawner = new GameObject("Zone Spawner").AddComponent<ZoneSpawner>();
        zoneSpawner.winningZonePrefab = Zone("WinningObject");
        zoneSpawner.losingZonePrefab = Zone("LosingObject");

        Seesaw[] tilters = new Seesaw[TILT_KEYS.Length / 2];
        for (int i = 0; i < tilters.Length; i++) {
            tilters[i] = new GameObject("Tilter " + (i + 1)).AddComponent<Seesaw>();
            tilters[i].tiltLeftKey = TILT_KEYS[2 * i];
            tilters[i].tiltRightKey = TILT_KEYS[2 * i + 1];
        }
        return tilters;
    }

    // A unit-sized trigger prefab with the tag that Ball.OnTriggerEnter2D checks.
    private static GameObject Zone(string tag) {
        GameObject zone = new GameObject(tag, true);
        zone.tag = tag;
        zone.AddComponent<Collider2D>().isTrigger = true;
        zone.AddComponent<ZoneMover>();
        return zone;
    }

    public static void Main() {
        Seesaw[] tilters = BuildScene();
        Text text = GameObject.Find("Score Text").GetComponent<Text>();
        Stopwatch clock = Stopwatch.StartNew();
        string shown = null;
        for (long frame = 1; ; frame++) {
            // Each key pressed in the terminal is held for one frame.
            List<KeyCode> keys = new List<KeyCode>();
            while (Console.KeyAvailable) {
                ConsoleKey key = Console.ReadKey(true).Key;
                if (key == ConsoleKey.Enter) {
                    keys.Add(KeyCode.Return);
                } else if (Enum.TryParse(key.ToString(), out KeyCode code)) {
                    keys.Add(code);
                }
            }
            Scene.Frame(1f / FRAMES_PER_SECOND, keys.ToArray());

            string screen = text.text + " | tilters: " + string.Join(" ", tilters.Select(t => t.transform.eulerAngles.z));
            if (screen != shown) {
                Console.WriteLine(screen);
                shown = screen;
            }
            long wait = frame * 1000 / FRAMES_PER_SECOND - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int) wait);
        }
    }
}
