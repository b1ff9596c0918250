/*
 * Moves the object to one of nine screen anchors plus a pixel offset, then adds a per-level world
 * offset; Start chooses the level and passes its anchor index to AlignGameObject.
 */
using UnityEngine;

public class SlingshotPosition : MonoBehaviour
{
    public UnityEngine.Vector3[] SlingshotPos;
    public int[] pivot;
    int level;

    [HideInInspector]
    public Vector2 offset = Vector2.zero;

    // Use this for initialization
    void Start()
    {
        // Level is fixed at 1, so pivot and SlingshotPos each need at least two entries.
        level = 1; //0: Level1, Etc ...

        AlignGameObject(pivot[level], offset);

    }

    void AlignGameObject(int i, Vector2 off)
    {
        Transform gameCamTransform = Camera.main.transform;

        // Depth along the view axis, so the converted point keeps the object's current distance
        // from the camera.
        float distCamera = Vector3.Project(gameCamTransform.position - transform.position, gameCamTransform.forward).magnitude;

        Vector3 vectPivot = new Vector3(0.0f, 0.0f, distCamera);
        // Screen for bottom, top, etc ...

        switch (i)
        {
            // Anchors form a 3x3 grid: 0–2 top, 3–5 middle, 6–8 bottom, each running left to
            // right, with screen y growing upward. On 1920x1080, anchor 4 with zero offset gives
            // (960, 540). Any other index leaves x and y at zero and ignores the offset.
            case 0:
                vectPivot.x = off.x;
                vectPivot.y = Screen.height + off.y;
                break;
            case 1:
                vectPivot.x = (Screen.width / 2f) + off.x;
                vectPivot.y = Screen.height + off.y;
                break;
            case 2:
                vectPivot.x = Screen.width + off.x;
                vectPivot.y = Screen.height + off.y;
                break;
            case 3:
                vectPivot.x = off.x;
                vectPivot.y = Screen.height / 2f + off.y;
                break;
            case 4:
                vectPivot.x = Screen.width / 2f + off.x;
                vectPivot.y = Screen.height / 2f + off.y;
                break;
            case 5:
                vectPivot.x = Screen.width + off.x;
                vectPivot.y = Screen.height / 2f + off.y;
                break;
            case 6:
                vectPivot.x = off.x;
                vectPivot.y = off.y;
                break;
            case 7:
                vectPivot.x = Screen.width / 2f + off.x;
                vectPivot.y = off.y;
                break;
            case 8:
                vectPivot.x = Screen.width + off.x;
                vectPivot.y = off.y;
                break;
        }
        transform.position = Camera.main.ScreenToWorldPoint(vectPivot);
        // Adds the level's x and y in world units but overwrites z with the level's z.
        transform.position = new Vector3(transform.position.x + SlingshotPos[level].x, transform.position.y + SlingshotPos[level].y, SlingshotPos[level].z);

    }



}
