/*
 * Caches the object's Rigidbody2D in a public field during Awake.
 */
using UnityEngine;

public class BallFake : MonoBehaviour {

    public Rigidbody2D rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }
}
