using UnityEngine;

public class AudioPlayOneShot : MonoBehaviour
{
    public void Start()  {}
}
