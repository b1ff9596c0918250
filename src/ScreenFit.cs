/*
 * Stretches the sprite so it exactly fills the orthographic camera's view.
 */
using UnityEngine;

public class ScreenFit : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    void Start()
    {
        //checking the screen ratio
        float cameraHeight = Camera.main.orthographicSize * 2;
        // View width in world units: size 5 on 1920x1080 gives height 10 and width about 17.8.
        float scaleValue= cameraHeight* Screen.width / Screen.height;

        //normalizing the scale
        Sprite sprite = spriteRenderer.sprite;           
        // Sprite size in world units at scale 1; z becomes 0 because Vector3 gets only two
        // arguments.
        float spriteWidthScale=sprite.textureRect.width / sprite.pixelsPerUnit;
        float spriteHeightScale = sprite.textureRect.height / sprite.pixelsPerUnit;
        spriteRenderer.transform.localScale = new Vector3(scaleValue / spriteWidthScale, cameraHeight / spriteHeightScale);
    }
}
