/*
 * Plays this bottle's hit sound when a ball strikes it and records that it was hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;

public class Pig : MonoBehaviour
{

    public float Health = 150f;

    /// <summary>
    /// The sprite to show when this pig is hurt
    /// </summary>
    public Sprite SpriteShownWhenHurt;
    /// <summary>
    /// The health at which we must change the sprite to hurt
    /// </summary>
    private float ChangeSpriteHealth;
    /// <summary>
    /// Each Pig's Start overwrites this, so it refers to whichever bottle started last.
    /// </summary>
    public static Pig instance;

    public bool isBallKnockedBottle = false;

    void Start()
    {
        instance = this;
    }

    IEnumerator UpdateBottleKnockStatus(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        isBallKnockedBottle = false;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Only bodies with a Rigidbody2D count. The sound is skipped when the saved sound setting
        // is 1, the value GameManager shows as muted.
        if (col.gameObject.GetComponent<Rigidbody2D>() == null)
        {
            return;
        }
        if (col.gameObject.tag == "Bird")
        {
            if (PlayerPrefs.GetInt("KnockDownBottleGameSound") != 1)
            {
                GetComponent<AudioSource>().Play();
            }
            isBallKnockedBottle = true;
        }
    }
}
