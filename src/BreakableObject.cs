/*
 * Flings the object once on its first 2D collision, then disables its polygon collider and starts
 * its Animator.
 */
using UnityEngine;

public class BreakableObject : MonoBehaviour
{

    public bool isbounced = false;
    void OnCollisionEnter2D(Collision2D col)
    {
        if (!isbounced)
        {
            isbounced = true;
            Throw();
            GetComponent<PolygonCollider2D>().enabled = false;
            GetComponent<Animator>().enabled = true;
        }
    }
    void Throw()
    {
        // The random Y turn sets forward.x, so the push is 300 up plus at most 150 sideways.
        // Rigidbody2D.AddForce drops the z part.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0, 360), transform.eulerAngles.z);
        float val = 300;
        GetComponent<Rigidbody2D>().isKinematic = false;
        var direction = transform.forward;
        direction = new Vector3(direction.x / 2, 1, direction.z);
        GetComponent<Rigidbody2D>().AddForce(direction * val);
    }
}
