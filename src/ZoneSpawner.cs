/*
 * Runs the level flow. It waits for Enter on the instruction screen, then spawns the current
 * level's winning and losing zones and starts the ball spawner. It moves to the next level once
 * Score reports 100%. Moving on destroys the current zones and resets the score, then either
 * builds the next level's zones or, after the last level, shows the win message and stops
 * spawning. The level number indexes levelConfigs directly. Score and BallSpawner are found by
 * object name in Start, so those objects must exist in the scene by then.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZoneSpawner : MonoBehaviour
{
    public GameObject winningZonePrefab;
    public GameObject losingZonePrefab;
    
    private const float Z_LAYER = 1f;
    
    /// <summary>
    /// There is one entry per level index. Play begins at level 1, so index 0 is never built and
    /// three levels are playable.
    /// </summary>
    List<LevelConfig> levelConfigs = new List<LevelConfig>()
    {
        // Level 1: just created to skip
        new LevelConfig(new List<ZoneInfo>(), new List<ZoneInfo>()),
        // Level 2: a single winning zone
        new LevelConfig(new List<ZoneInfo>()
        {
            new ZoneInfo(0, -4.5f, 2, 1),
        }, new List<ZoneInfo>()),
        // Level 3: add a losing zone above the winning zone
        new LevelConfig(new List<ZoneInfo>()
        {
            new ZoneInfo(0, -4.5f, 2, 1),
        }, new List<ZoneInfo>()
        {
            new ZoneInfo(3, -1, 6, 1),
        }),
        // Level 4: moving zones
        new LevelConfig(new List<ZoneInfo>()
        {
            new ZoneInfo(-4, -4.5f, 1, 1, true),
        }, new List<ZoneInfo>()
        {
            new ZoneInfo(-4, 0, 1, 1, true),
        }),
    };
    
    BallSpawner ballSpawner;
    Score score;
    int level = 0;
    List<GameObject> activeZones = new List<GameObject>();
    private bool gameStarted = false;
    void Start()
    {
        ballSpawner = GameObject.Find("Ball Spawner").GetComponent<BallSpawner>();
        score = GameObject.Find("Score Text").GetComponent<Score>();
        
        score.ClearPercentage();
        score.SetInstructions();
    }
    
    void Update()
    {
        if (!gameStarted) {
            // Once gameStarted is set this block is skipped, so holding Enter does not restart
            // play. Play can start again only after the win screen clears gameStarted.
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter)) {
                gameStarted = true;
                level = 1;
                score.SetLevel(level);
            
                score.ClearPercentage();
                score.ContinuouslyShowPercentage();
            
                CreateZones();
                ballSpawner.StartBallSpawns();
            }
        }
        
        // With four configs, finishing level 3 sets level to 4. That fails the index check and
        // ends the game instead of reading past the list.
        if (score.GetPercentage() >= 100f) {
            // clear zones
            ClearZones();
            level++;
            score.SetLevel(level);
            
            // clear score
            score.ClearPercentage();
            
            // when all levels are complete
            if (level >= levelConfigs.Count) {
                gameStarted = false;
                score.SetYouWin();
                ballSpawner.StopBallSpawns();
            }
            else {
                // create zones
                CreateZones();
            }
        }
    }

    private void CreateZones() {
        var levelConfig = levelConfigs[level];
        foreach (var zone in levelConfig.winZones) {
            SpawnZone(winningZonePrefab, zone);
        }
        foreach (var zone in levelConfig.loseZones) {
            SpawnZone(losingZonePrefab, zone);
        }
    }

    private void SpawnZone(GameObject prefab, ZoneInfo zone)
    {
        GameObject instPrefab = Instantiate(prefab, zone.position, Quaternion.identity);
        instPrefab.transform.localScale = zone.scale;
        // The prefab must carry a ZoneMover, or mover is null here.
        ZoneMover mover = instPrefab.GetComponent<ZoneMover>();
        mover.SetMoving(zone.isMoving);
        activeZones.Add(instPrefab);
    }

    private void ClearZones()
    {
        foreach (var zone in activeZones)
        {
            Destroy(zone);
        }
        // Emptying the list keeps it from holding destroyed objects that the next ClearZones would
        // try to destroy again.
        activeZones.Clear();
    }

    private class ZoneInfo
    {
        public Vector3 position;
        public Vector3 scale;
        public bool isMoving;

        public ZoneInfo(float x, float y, float width, float height, bool isMoving = false)
        {
            // Both vectors use Z_LAYER for z, so zones sit at depth 1 with a z scale of 1.
            position = new Vector3(x, y, Z_LAYER);
            scale = new Vector3(width, height, Z_LAYER);
            this.isMoving = isMoving;
        }
    }
    
    private class LevelConfig
    {
        public List<ZoneInfo> winZones;
        public List<ZoneInfo> loseZones;

        public LevelConfig(List<ZoneInfo> winZones, List<ZoneInfo> loseZones)
        {
            this.winZones = winZones;
            this.loseZones = loseZones;
        }
    }
}
