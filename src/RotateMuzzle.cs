/*
 * Each frame casts a ray up to 1000 units forward and, on a hit, turns muzzle toward the hit
 * point, keeping only its pitch. A red debug ray shows the cast.
 */
using UnityEngine;

public class RotateMuzzle : MonoBehaviour
{
    public Transform muzzle;
  
    void Update()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, transform.forward, out hit, 1000))
        {

            Debug.DrawRay(this.transform.position, this.transform.forward * hit.distance, Color.red, 0.3f);
            muzzle.transform.localRotation = Quaternion.Slerp(muzzle.transform.rotation, Quaternion.LookRotation(hit.point - muzzle.transform.position), Time.deltaTime * 10);
            muzzle.transform.localRotation = Quaternion.Euler(new Vector3(muzzle.transform.rotation.eulerAngles.x, 0, 0));

        }
        

    }
}
