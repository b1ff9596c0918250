/*
 * Component with empty Start and Update, so attaching it changes nothing.
 */
using UnityEngine;

public class SetupRotation : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

    }
}
