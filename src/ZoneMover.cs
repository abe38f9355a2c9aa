using UnityEngine;

public class ZoneMover : MonoBehaviour {
    private const float SPEED = .2f;
    Vector3 startPos;
    Vector3 endPos;
    private bool isMoving = false;
    private float accum = 0f;
    private bool flipAccum = false;

    // Start is called before the first frame update
    void Start()
    {
        float y = transform.position.y;
        float z = transform.position.z;
        // While moving, the zone travels along x between -4 and 4 at its spawn height. The x from
        // the level data is replaced once movement starts.
        startPos = new Vector3(-4, y, z);
        endPos = new Vector3(4, y, z);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isMoving) return;
        
        // linear interp between start and end
        accum = Mathf.Clamp(accum + Time.deltaTime * AccumSign() * SPEED, 0f, 1f);
        // The clamp makes the ends land exactly on 0 or 1, which flips the direction. At speed
        // 0.2, one crossing takes 5 seconds.
        if (accum == 0f || accum == 1f) flipAccum = !flipAccum;
        transform.position = Vector3.Lerp(startPos, endPos, accum);
    }
    
    private float AccumSign() {
        return flipAccum ? -1f : 1f;
    }
    
    public void SetMoving(bool isMoving) {
        this.isMoving = isMoving;
    }
}
