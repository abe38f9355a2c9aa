using UnityEngine;

public class Seesaw : MonoBehaviour {
    public KeyCode tiltLeftKey;
    public KeyCode tiltRightKey;

    private const float ANGLE_INCREMENT = 6f;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        // Holding both keys cancels out to no tilt. The step is 6 degrees per frame, not per
        // second, so tilt speed follows the frame rate.
        float zAngle = 0;

        if (Input.GetKey(tiltLeftKey)) {
            zAngle += ANGLE_INCREMENT;
        }
        if (Input.GetKey(tiltRightKey)) {
            zAngle -= ANGLE_INCREMENT;
        }
        
        transform.Rotate(0, 0, zAngle);
    }
}
