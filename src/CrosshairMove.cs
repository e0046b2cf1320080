/*
 * Casts a ray up to 1000 units straight ahead each frame and eases the crosshair toward the hit's
 * screen position; on a miss nothing moves.
 */
using UnityEngine;

public class CrosshairMove : MonoBehaviour
{
    public Transform crosshair;
    public Camera cam;
    public Transform pointRay;
    
    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.forward, out hit, 1000))
        {
            crosshair.position = Vector3.Lerp(crosshair.position, cam.WorldToScreenPoint(hit.point), Time.deltaTime * 10);

        }
    }
}
