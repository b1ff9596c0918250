/*
 * Lets the player pull the ball at the slingshot back and let it go. A touch on the ball starts
 * the pull; while the finger is held the ball follows it, never further than MaxStretch from
 * BirdWaitPosition. On release the ball is put under physics with a velocity taken from the
 * stretch, is timed by a DestroyAfterSeconds, and BirdThrown is raised.
 */
using System;
using UnityEngine;
using Assets.Scripts;

public class SlingShot : MonoBehaviour
{
    public SlingshotState slingshotState;
    /// <summary>
    /// The ball at the slingshot; GameManager sets it when a ball arrives.
    /// </summary>
    public GameObject BirdToThrow;
    public Transform BirdWaitPosition;
    public float MaxStretch = 1.5f;
    /// <summary>
    /// Launch speed for each unit of stretch.
    /// </summary>
    public float ThrowSpeed = 10f;
    public event EventHandler BirdThrown;

    void Start()
    {
        slingshotState = SlingshotState.Idle;
    }

    void Update()
    {
        switch (slingshotState)
        {
            case SlingshotState.Idle:
                if (Input.GetMouseButtonDown(0) && BirdToThrow != null)
                {
                    Vector3 location = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    if (Vector2.Distance(location, BirdToThrow.transform.position) <= BirdToThrow.GetComponent<CircleCollider2D>().radius)
                    {
                        slingshotState = SlingshotState.UserPulling;
                    }
                }
                break;
            case SlingshotState.UserPulling:
                if (Input.GetMouseButton(0))
                {
                    Vector3 location = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    location.z = BirdWaitPosition.position.z;
                    Vector3 stretch = location - BirdWaitPosition.position;
                    if (stretch.magnitude > MaxStretch)
                    {
                        stretch = stretch.normalized * MaxStretch;
                    }
                    BirdToThrow.transform.position = BirdWaitPosition.position + stretch;
                }
                else
                {
                    ThrowBird();
                }
                break;
        }
    }

    void ThrowBird()
    {
        Vector3 velocity = BirdWaitPosition.position - BirdToThrow.transform.position;
        Rigidbody2D body = BirdToThrow.GetComponent<Rigidbody2D>();
        body.isKinematic = false;
        body.velocity = new Vector2(velocity.x, velocity.y) * ThrowSpeed;
        BirdToThrow.AddComponent<DestroyAfterSeconds>();
        slingshotState = SlingshotState.BirdFlying;
        if (BirdThrown != null)
            BirdThrown(this, EventArgs.Empty);
    }
}
