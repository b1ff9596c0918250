/*
 * Keeps the camera's x on the thrown ball while IsFollowing is set, never left of where the
 * camera started.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [HideInInspector]
    public Vector3 StartingPosition;
    public bool IsFollowing;
    public Transform BirdToFollow;

    void Start()
    {
        StartingPosition = transform.position;
    }

    void Update()
    {
        if (IsFollowing && BirdToFollow != null)
        {
            float x = Mathf.Max(BirdToFollow.position.x, StartingPosition.x);
            transform.position = new Vector3(x, StartingPosition.y, StartingPosition.z);
        }
    }
}
