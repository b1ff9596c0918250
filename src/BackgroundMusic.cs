/*
 * One music player for the whole run: the first one kept across scene loads, later copies
 * removed. It plays unless the saved BackgroundMusic preference is 1; ChangeMusicStatus(0) stops
 * it and saves 1, ChangeMusicStatus(1) plays it and saves 0.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BackgroundMusic : MonoBehaviour
{
    public static BackgroundMusic instance;
    AudioSource audioSource;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        audioSource = GetComponent<AudioSource>();
        if (PlayerPrefs.GetInt("BackgroundMusic") != 1)
            audioSource.Play();
    }

    public void ChangeMusicStatus(int status)
    {
        if (status == 0)
        {
            audioSource.Stop();
            PlayerPrefs.SetInt("BackgroundMusic", 1);
        }
        else
        {
            audioSource.Play();
            PlayerPrefs.SetInt("BackgroundMusic", 0);
        }
    }
}
