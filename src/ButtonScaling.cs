using UnityEngine;

public class ButtonScaling : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Scale pulses between 0.9 and 1.1, about once every 1.26 s (2π/5).
        transform.localScale = Vector3.one + Vector3.one * Mathf.Sin(Time.time * 5f) * 0.1f;
    }
}
