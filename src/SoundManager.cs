/*
 * Saves the sound choice that GameManager and the bottle scripts read: "Sound" (the player turned
 * sound off) saves 1, "Mute" (the player turned it back on) saves 0.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    void Awake()
    {
        instance = this;
    }

    public void SoundButtonClick(string status)
    {
        if (status == "Sound")
            PlayerPrefs.SetInt("KnockDownBottleGameSound", 1);
        else if (status == "Mute")
            PlayerPrefs.SetInt("KnockDownBottleGameSound", 0);
    }
}
