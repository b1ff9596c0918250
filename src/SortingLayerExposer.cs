/*
 * Copies the inspector's sorting layer name and order onto this object's MeshRenderer once, in
 * Awake.
 */
using UnityEngine;

public class SortingLayerExposer : MonoBehaviour
{
    public int SortingOrder;
    public string SortingLayerName = "Default";

    private void Awake()
    {
        GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
        GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
    }
}
