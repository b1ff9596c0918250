/*
 * Spins the object clockwise about Z at 180 degrees per second, a half turn each second.
 */
using UnityEngine;

public class LoadingRotate : MonoBehaviour
{
    void Start()
    {
        transform.Rotate(new Vector3(0, 0, -180) * Time.deltaTime);
    }

    void Update()
    {
        transform.Rotate(new Vector3(0, 0, -180) * Time.deltaTime);
    }
}
