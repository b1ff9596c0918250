/*
 * Plays the AudioSource's assigned clip once when the object starts.
 */
using UnityEngine;

public class AudioPlayOneShot : MonoBehaviour
{
    public void Start()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.PlayOneShot(source.clip);
    }
}
