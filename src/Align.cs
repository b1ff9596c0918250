/*
 * Places this object at one of nine screen anchors (corners, edge midpoints or center) as seen by
 * the main camera, keeping its current depth in front of the camera, then shifts it by fixed world
 * amounts. The placement runs once in Start and is not repeated if the screen or camera changes
 * later.
 */
using UnityEngine;

public class Align : MonoBehaviour
{
    public Alignment alignment;
    public float xPosition, yPosition, zPosition;
    [HideInInspector]
    public Vector2 offset = Vector2.zero;
    /// <summary>
    /// Member order gives the case numbers 0 to 8 in AlignGameObject, so reordering members changes
    /// which anchor each one picks.
    /// </summary>
    public enum Alignment
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    private void Start()
    {
        AlignGameObject((int)alignment, offset);
    }


    private void AlignGameObject(int i, Vector2 off)
    {
        Transform camT = Camera.main.transform;

        float dist;
        // Depth of the object along the camera's forward axis, used as screen z; magnitude makes
        // it positive even for an object behind the camera.
        dist = Vector3.Project(camT.position - transform.position, camT.forward).magnitude;

        Vector3 temp = new Vector3(0, 0, dist);
        switch (i)
        {
            case 0:
                temp.x = off.x;
                // Unity screen y starts at the bottom, so the upper row uses Screen.height.
                temp.y = Screen.height + off.y;
                break;
            case 1:
                temp.x = (Screen.width / 2f) + off.x;
                temp.y = Screen.height + off.y;
                break;
            case 2:
                temp.x = Screen.width + off.x;
                temp.y = Screen.height + off.y;
                break;

            case 3:
                temp.x = off.x;
                temp.y = (Screen.height / 2f) + off.y;
                break;
            case 4:
                // With a 1920x1080 screen and zero offset this gives (960, 540, dist).
                temp.x = (Screen.width / 2f) + off.x;
                temp.y = (Screen.height / 2f) + off.y;
                break;
            case 5:
                temp.x = Screen.width + off.x;
                temp.y = (Screen.height / 2f) + off.y;
                break;
            case 6:
                temp.x = off.x;
                temp.y = off.y;
                break;

            case 7:
                temp.x = (Screen.width / 2f) + off.x;
                temp.y = off.y;
                break;
            case 8:
                temp.x = Screen.width + off.x;
                temp.y = off.y;
                break;
        }

        transform.position = Camera.main.ScreenToWorldPoint(temp);

        // z is replaced by zPosition rather than added, so the depth found above only matters for
        // x and y; xPosition 2.5 moves x by 2.
        transform.position = new Vector3(transform.position.x + xPosition / 1.25f, transform.position.y + yPosition, zPosition);
    }
}
