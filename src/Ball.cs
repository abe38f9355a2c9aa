using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour {
    private const float DEATH_PLANE_Y = -5.3f;
    private Score score;
    private bool worthPoints = false;
    private bool tainted = false;
    
    // Start is called before the first frame update
    void Start() {
        score = GameObject.Find("Score Text").GetComponent<Score>();
    }

    // Update is called once per frame
    void Update() {
        // A ball scores only once it falls past this plane, and only if it touched a winning zone
        // and never a losing one. Touching both forfeits the point.
        if (transform.position.y < DEATH_PLANE_Y) {
            // award points if we never touched a losing object
            if (!tainted && worthPoints) {
                score.IncrementBalls(1);
            }
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Both flags only ever get set to true, so one touch decides the outcome for the rest of the
    /// ball's life.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "WinningObject") {
            worthPoints = true;
        }
        if (other.tag == "LosingObject") {
            tainted = true;
        }
    }
}
