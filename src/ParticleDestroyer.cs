/*
 * Destroys its own GameObject five seconds after Start, using a coroutine that waits and then
 * calls Destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleDestroyer : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(DestroyAfter(5.0f, gameObject));
    }

    IEnumerator DestroyAfter(float seconds, GameObject gameObject)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(gameObject);
    }
}
