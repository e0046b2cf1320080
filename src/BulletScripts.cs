using UnityEngine;

/// <summary>
/// A shell. It flies along its forward and hands its damage to the first tank it hits.
/// </summary>
public class BulletScripts : MonoBehaviour
{
    public int damage;
    public float speed = 100;

    void Update()
    {
        // Looking ahead over this frame's flight keeps a fast shell from passing through a tank.
        float step = speed * Time.deltaTime;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit, step))
        {
            ArmyHealth target = hit.collider.GetComponent<ArmyHealth>();
            if (target != null)
            {
                target.TakeDamage(damage);
            }
            Destroy(gameObject);
        }
        else
        {
            transform.position += transform.forward * step;
        }
    }
}
