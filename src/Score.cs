/*
 * Counts the balls that scored in the current level and shows instructions, live progress or a win
 * message in the attached UI Text. The progress text is rewritten every frame once
 * ContinuouslyShowPercentage is called. SetInstructions and SetYouWin switch that off so that
 * their messages stay on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
    private const int MAX_BALLS = 67;
    
    private Text text;
    private int numBalls = 0;

    private int currLevel = 0;
    private bool showingPercentage = false;
    
    // Start is called before the first frame update
    void Start() {
        text = GetComponent<Text>();
    }

    void Update() {
        if (showingPercentage) {
            float pct = GetPercentage();
            text.text = "Level " + currLevel + " Progress: " + pct.ToString("0.0") + "%";
        }
    }

    public void IncrementBalls(int n)
    {
        numBalls += n;
    }

    public void ClearPercentage() {
        numBalls = 0;
    }

    public float GetPercentage() {
        // Progress is capped at 100: 33 balls gives 33/67 ≈ 49.3%, and 67 or more balls gives 100.
        return Mathf.Min(numBalls / (float) MAX_BALLS, 1f) * 100f;
    }

    public void SetLevel(int level) {
        currLevel = level;
    }

    public void SetInstructions() {
        showingPercentage = false;
        // The Text is fetched here too, so this works even when it is called before this
        // component's Start has run, as it is from ZoneSpawner's Start.
        text = GetComponent<Text>();
        text.text = "Control the tilters using the key pairs: \"QW\", \"OP\", \"ZX\", \"NM\", \"GH\".  Press [ENTER] to continue";
    }

    // Usually we just need to call this once.
    public void ContinuouslyShowPercentage() {
        showingPercentage = true;
    }

    public void SetYouWin() {
        showingPercentage = false;
        text.text = "You Win! Credits: Alex Sample - Design and Programming, Jordan Example - Music, Press [ENTER] to restart";
    }
}
