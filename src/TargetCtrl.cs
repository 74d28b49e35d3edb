/*
 * Removes this target after 10 seconds, or at once when an object named Ball or
 * BallFake(Clone)_READY enters its trigger.
 */
using UnityEngine;

public class TargetCtrl : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Destroy(this.gameObject, 10f);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Ball") || col.name.Equals("BallFake(Clone)_READY"))
        {
            Destroy(this.gameObject);
        }
    }
}
