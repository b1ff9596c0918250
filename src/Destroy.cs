/*
 * Plays impact sounds for whatever this object hits and shatters any bottle tagged "Pig" it hits.
 * A hit bottle loses its sprite and collider, and its child particle and matching coloured
 * fragments appear at its position. A coroutine then waits three seconds, hides the fragments,
 * destroys the bottle, ends the round through GameManager and clears Pig's knocked-bottle flag.
 * Sound is skipped whenever the "KnockDownBottleGameSound" preference is 1.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Destroy : MonoBehaviour
{


    public AudioClip ball_bounce;
    public AudioClip bottle_break;
    AudioSource audioSource;

    //to check for whether the shoot bird ball touched the pig or no ...
    public bool isTochedGround = false;
    public GameObject breakObj;
    public GameObject GreenFlagments;
    public GameObject BlueFlagments;
    public GameObject PinkFlagments;
    public float force = 50f;
    public float radius = 5f;
    public float upliftModifer = 5f;
    private // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Pig")
        {
            //play bottle breaking and fragments sounds
            if (PlayerPrefs.GetInt("KnockDownBottleGameSound") != 1)
                audioSource.PlayOneShot(bottle_break, 1f);

            isTochedGround = true;

            // Disable Sprite 
            col.gameObject.GetComponent<SpriteRenderer>().enabled = false;

            //Enable particle and set its position
            col.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            // Child 0 is used as the bottle's particle effect, so each bottle needs at least one
            // child.
            col.gameObject.transform.GetChild(0).transform.position = col.gameObject.transform.position;

            //Disable Collider to stop collision
            col.gameObject.GetComponent<PolygonCollider2D>().enabled = false;

            //Enable and set position for a corresponding break object
            if (col.gameObject.name == "Green")
            {
                GreenFlagments.transform.position = col.gameObject.transform.position;
                GreenFlagments.transform.gameObject.SetActive(true);
                StartCoroutine(DestroyAfter(3, col.gameObject, GreenFlagments));
            }
            else if (col.gameObject.name == "Blue")
            {
                BlueFlagments.transform.position = col.gameObject.transform.position;
                BlueFlagments.transform.gameObject.SetActive(true);
                StartCoroutine(DestroyAfter(3, col.gameObject, BlueFlagments));
            }
            else if (col.gameObject.name == "Pink")
            {
                PinkFlagments.transform.position = col.gameObject.transform.position;
                PinkFlagments.transform.gameObject.SetActive(true);
                StartCoroutine(DestroyAfter(3, col.gameObject, PinkFlagments));
            }

        }
        else if (col.gameObject.tag == "Bird")
        {
            col.gameObject.GetComponent<TrailRenderer>().enabled = false;
            //if ball falls down from slingshot
            if (!DestroyAfterSeconds.instance.isAddedFadeOut)
            {
                if (PlayerPrefs.GetInt("KnockDownBottleGameSound") != 1)
                    audioSource.PlayOneShot(ball_bounce, 1f);
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("KnockDownBottleGameSound") != 1)
                audioSource.PlayOneShot(ball_bounce, 1f);
        }
    }

    IEnumerator DestroyAfter(float seconds, GameObject bottle, GameObject fragments)
    {
        yield return new WaitForSeconds(seconds);
        fragments.SetActive(false);
        Destroy(bottle);

        GameManager.instance.GameOver();
        Pig.instance.isBallKnockedBottle = false;
    }
}
