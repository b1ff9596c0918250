/*
 * Controls how long a thrown ball lasts. Every three seconds it checks the ball's speed and adds a
 * SpriteFadeout once the ball is slow. The ball is removed after seven seconds, or earlier once
 * its fade reaches zero alpha, and both paths notify GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;

public class DestroyAfterSeconds : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so it refers to the last ball started.
    /// </summary>
    public static DestroyAfterSeconds instance;
    public bool isAddedFadeOut = false;
    SpriteRenderer sr;

    // Use this for initialization
    void Start()
    {
        instance = this;
        InvokeRepeating("OutputTime", 3f, 3f);
        sr = gameObject.GetComponent<SpriteRenderer>();
        StartCoroutine(DestroyAfter(7f));
    }

    IEnumerator DestroyAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (this.gameObject != null && this.gameObject.tag == "Bird")
        {
            Destroy(this.gameObject);
            GameManager.instance.isThrownBirdDestroyed = true;
            GameManager.instance.AnimateBirdToSlingshotAfterDelayComplete = true;
            GameManager.instance.StopCoroutine();
        }
    }


    public void OutputTime()
    {
        // sqrMagnitude is the squared speed, so MinBallFadeVelocity is compared against speed
        // squared; the flag stops the fade from being added twice.
        if (gameObject.GetComponent<Rigidbody2D>().velocity.sqrMagnitude <= Constants.MinBallFadeVelocity && !isAddedFadeOut)
        {
            gameObject.AddComponent<SpriteFadeout>();
            isAddedFadeOut = true;
        }
    }

    public void OnGameObjectHide()
    {
        // Removal here requires both an added fade and a fully transparent sprite.
        if (this.gameObject != null && sr.color.a == 0f && this.gameObject.tag == "Bird" && isAddedFadeOut)
        {
            Destroy(this.gameObject);
            GameManager.instance.isThrownBirdDestroyed = true;
            GameManager.instance.AnimateBirdToSlingshotAfterDelayComplete = true;
            GameManager.instance.StopCoroutine();
        }
    }
}
