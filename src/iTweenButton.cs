/*
 * On enable, pops the object from zero to full scale over 1 s with a spring ease, delayed 0.1 s
 * per order; disabling stops the tween.
 */
using UnityEngine;

public class iTweenButton : MonoBehaviour
{
    public int order;

    private float delay = 0.1f;

    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "delay", delay * order, "time", 1f, "easetype",
            iTween.EaseType.spring));
    }

    void OnDisable()
    {
        iTween.Stop(gameObject);
    }
}
