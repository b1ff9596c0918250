/*
 * Fades the MeshRenderer's material alpha to zero, keeping the RGB captured at Start.
 */
using UnityEngine;

public class fade : MonoBehaviour
{
	bool          isDone      = false;
	Color         matCol;
	Color         newColor;
	float         alfa;
	public int    fadeSpeed   = 3;
	MeshRenderer  renderer;
	void Start () 
	{
		renderer = gameObject.GetComponent<MeshRenderer>();
		matCol = renderer.material.color;
	}
	 
	// Update is called once per frame
	void Update ()
	{
		if(!isDone)
		{
			// Lowers alpha by 1/fadeSpeed per second and treats a fadeSpeed of 0 as 1; starting
			// from 1 with fadeSpeed 3, the fade takes about 3 seconds.
			alfa  = renderer.material.color.a - Time.deltaTime / (fadeSpeed != 0? fadeSpeed : 1);
			newColor = new Color(matCol.r, matCol.g, matCol.b, alfa);
			renderer.material.SetColor("_Color", newColor);
			isDone = alfa <= 0f ? true: false;
		}
	}
}
