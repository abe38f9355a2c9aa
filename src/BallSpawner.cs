/*
 * Drops balls from random points along a horizontal strip centred on this object, from
 * StartBallSpawns until StopBallSpawns. Each frame adds the elapsed time, works out how many balls
 * the rate allows so far, and spawns the difference.
 */
using UnityEngine;

public class BallSpawner : MonoBehaviour {
    public GameObject ballPrefab;
    private const float TOTAL_SPAWN_WIDTH_X = 9.8f;
    private const float BALLS_PER_SECOND = 10.0f;
    private int numBallsSpawned = 0;
    private float timeElapsed = 0.0f;

    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (!started) return;

        SpawnBallOnTimer();
    }
    
    private Vector3 GetRandomOffset() {
        // Random.value in [0,1] maps to [-4.9, 4.9], spreading balls across the 9.8-unit width.
        float rng = UnityEngine.Random.value * TOTAL_SPAWN_WIDTH_X - TOTAL_SPAWN_WIDTH_X / 2f;
        return new Vector3(rng, 0, 0);
    }
    
    private void SpawnBallOnTimer() {
        timeElapsed += Time.deltaTime;

        // At 10 per second, 0.35 seconds gives Floor(3.5) = 3 balls due; with 2 already spawned,
        // one more is made.
        int numBalls = (int) Mathf.Floor(timeElapsed * BALLS_PER_SECOND);
        int ballsToFall = numBalls - numBallsSpawned;

        for (int i = 0; i < ballsToFall; i++) {
            GameObject ball = Instantiate(ballPrefab, transform.position + GetRandomOffset(), Quaternion.identity);
            ball.hideFlags = HideFlags.HideInHierarchy;
            numBallsSpawned++;
        }

        if (timeElapsed > 1f) {
            numBallsSpawned = 0;
            timeElapsed = 0;
        }
    }
    
    private bool started = false;
    public void StartBallSpawns() {
        started = true;
    }
    public void StopBallSpawns() {
        started = false;
    }
}
