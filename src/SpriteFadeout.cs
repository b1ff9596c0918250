/*
 * Fades the sprite's alpha from minimum to maximum over duration seconds and forces its RGB to
 * white; Bird-tagged objects notify DestroyAfterSeconds.instance, when present, once faded.
 */
using UnityEngine;

public class SpriteFadeout : MonoBehaviour {
	public float minimum = 1f;
	public float maximum;
	public float duration = 3f;
	private float startTime;
	public SpriteRenderer sprite;

	private bool isDone=false;
	private bool destroyBird = false;
	void Start ()
	{
		sprite = gameObject.GetComponent<SpriteRenderer>();
		startTime = Time.time;
	}
	
	
	void Update ()
	{
		if(!isDone){
			float t = (Time.time - startTime) / duration;
			sprite.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(minimum, maximum, t));
			// Fading stops only at alpha 0 or below; SmoothStep clamps t, so a positive maximum
			// keeps Update running.
			isDone = sprite.color.a <= 0f ? true: false;
			if(gameObject.tag == "Bird" && isDone)
			{
				destroyBird = true;
				if(DestroyAfterSeconds.instance != null)
				{
					DestroyAfterSeconds.instance.OnGameObjectHide();
				}
			}
		}
	}
}
