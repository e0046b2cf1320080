/*
 * Orbit camera driven by the cross-platform Mouse X and Mouse Y axes. It eases its rotation and a
 * follow position behind point, then eases tank toward the same yaw.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class RotateAround : MonoBehaviour
{
    public float distance;
    public float speedX;
    public float speedY;
    public float rotY;
    public float rotX;
    private float clampRY = 40f;
    public Transform point;
    public float tankRotSpeed;
    public Transform tank;
    // Start is called before the first frame update
    void Start()
    {
        // When idMap is 1 the camera starts from a fixed position.
        if (PlayerPrefs.GetInt("idMap") == 1)
        {
            transform.position = new Vector3(42, 16, 36);
        }
    }

    void FixedUpdate()
    {

        rotX += CrossPlatformInputManager.GetAxis("Mouse X") * speedX * Time.deltaTime;
        rotY -= CrossPlatformInputManager.GetAxis("Mouse Y")  * speedY * Time.deltaTime;
        // Limits pitch to 0–40 degrees: rotY of 50 becomes 40, and −5 becomes 0.
        rotY = Mathf.Clamp01(rotY / clampRY) * clampRY;
        Quaternion camQuaternion = Quaternion.Euler(rotY, rotX, 0f);
        transform.rotation = Quaternion.Slerp(transform.rotation, camQuaternion,Time.deltaTime * tankRotSpeed*2);
        // Targets a spot distance units behind point along the view direction and one unit up.
        transform.position = Vector3.Lerp(transform.position, point.position - transform.forward * distance + Vector3.up,Time.deltaTime*2*tankRotSpeed);
        Quaternion tankQuaternion = Quaternion.Euler(0,rotX , 0);
        tank.rotation  = Quaternion.Slerp(tank.rotation, tankQuaternion,Time.deltaTime);
        
    }
}
