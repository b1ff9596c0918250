using UnityEngine;

public class AudioPlayOneShot : MonoBehaviour
{
    public void Start()  { GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip); }
}
