/*
 * Destroys its GameObject timeOut seconds after Awake, first detaching children when set so they
 * remain.
 */
using UnityEngine;

public class TimedObjectDestructor : MonoBehaviour
{
    public bool detachChildren = false;
    public float timeOut = 1.0f;

    void Awake()
    {
        Invoke("DestroyNow", timeOut);
    }
    void DestroyNow()
    {
        if (detachChildren)
        {
            transform.DetachChildren();
        }
        Destroy(gameObject);
    }

}
