/*
 * Sets up a level scene from the saved selected level number. Start reads the number, places the
 * slingshot and its stick through Align components, activates that level's object and enables the
 * first n birds as the player's lives. Both GameManager lists are rebuilt here: Birds from the
 * enabled birds, and Pigs from the objects tagged Pig that are active once the level is switched
 * on. The static instance lets other scripts reach the bird pool, for example through
 * MoveBirdsPosition.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;

public class LifeManagement : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so it is ready before any scene object's Start uses it.
    /// </summary>
    public static LifeManagement instance;
    public GameObject slingshot;
    /// <summary>
    /// Ordered pool of bird objects. SetLifesCount enables a leading run of it, so its length caps
    /// the lives any level can show.
    /// </summary>
    public GameObject[] redBirds;
    /// <summary>
    /// Indexed by level number minus one, so level 1 uses element 0. The same index picks from
    /// SlingshotPositions.
    /// </summary>
    public GameObject[] Levels;
    public Vector3[] SlingshotPositions;
    public Vector3[] CatapaultStickAlign;
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Adds an Align to the slingshot and another to its seventh child, the stick, both with
    /// alignmentNumber cast to the enum. The stick's x is shifted by index (0 gives +2, 1 gives
    /// +0.5, anything else gives -1), and its y is always 2.5 lower. For pos (1, 3, 0) and index 0
    /// the stick gets (3, 0.5, 0). Start always pairs alignment 3 with index 2, 4 with 1, and 5
    /// with 0.
    /// </summary>
    public void AddAlignmentComponent(int alignmentNumber, Vector3 pos,int index)
    {
        slingshot.AddComponent<Align>();
        slingshot.GetComponent<Align>().alignment = (Align.Alignment)alignmentNumber;
        slingshot.GetComponent<Align>().xPosition = pos.x;
        slingshot.GetComponent<Align>().yPosition = pos.y;
        slingshot.GetComponent<Align>().zPosition = pos.z;

        // GetChild(6) throws unless the slingshot has at least seven children.
        var CatapaultStick = slingshot.transform.GetChild(6).gameObject;
        CatapaultStick.AddComponent<Align>();
        CatapaultStick.GetComponent<Align>().alignment = (Align.Alignment)alignmentNumber;
        if(index == 0)
            CatapaultStick.GetComponent<Align>().xPosition = pos.x + 2;
        else if(index == 1)
            CatapaultStick.GetComponent<Align>().xPosition = pos.x + 0.5f;
        else
            CatapaultStick.GetComponent<Align>().xPosition = pos.x - 1;
        CatapaultStick.GetComponent<Align>().yPosition = pos.y -2.5f;
        CatapaultStick.GetComponent<Align>().zPosition = pos.z;

        // Both components are enabled only after all their positions are set.
        slingshot.GetComponent<Align>().enabled = true;
        CatapaultStick.GetComponent<Align>().enabled = true;
    }
    void Start()
    {
        // PlayerPrefs returns 0 for a missing key, which gives -1 here. No case matches 0, so no
        // array is indexed and no level is shown.
        var selectedLevelNumber = PlayerPrefs.GetInt("SelectedLevelNumber") - 1;
        // Cleared first so the list rebuilt at the end holds only this level's pigs.
        GameManager.instance.Pigs.Clear();
        // Each case chooses the alignment, the stick offset index and the bird count. For example,
        // level 9 uses element 8, alignment 5 with a +2 stick offset, and 7 birds. Values outside
        // 1 to 24 do no setup.
        switch (PlayerPrefs.GetInt("SelectedLevelNumber"))
        {
            case 1:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(4);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 2:
                AddAlignmentComponent(4, SlingshotPositions[selectedLevelNumber],1);
                SetLifesCount(4);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 3:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(4);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 4:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(4);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 5:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(6);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 6:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(4);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 7:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(4);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 8:
                AddAlignmentComponent(5, SlingshotPositions[selectedLevelNumber],0);
                SetLifesCount(4);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 9:
                AddAlignmentComponent(5, SlingshotPositions[selectedLevelNumber],0);
                SetLifesCount(7);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 10:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(6);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 11:
                AddAlignmentComponent(4, SlingshotPositions[selectedLevelNumber],1);
                SetLifesCount(7);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 12:
                AddAlignmentComponent(4, SlingshotPositions[selectedLevelNumber],1);
                SetLifesCount(8);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 13:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(10);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 14:
                AddAlignmentComponent(4, SlingshotPositions[selectedLevelNumber],1);
                SetLifesCount(12);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 15:
                AddAlignmentComponent(5, SlingshotPositions[selectedLevelNumber],0);
                SetLifesCount(13);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 16:
                AddAlignmentComponent(5, SlingshotPositions[selectedLevelNumber],0);
                SetLifesCount(10);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 17:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(12);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 18:
                AddAlignmentComponent(4, SlingshotPositions[selectedLevelNumber],1);
                SetLifesCount(14);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 19:
                AddAlignmentComponent(4, SlingshotPositions[selectedLevelNumber],1);
                SetLifesCount(7);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 20:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(9);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 21:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(6);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 22:
                AddAlignmentComponent(4, SlingshotPositions[selectedLevelNumber],1);
                SetLifesCount(7);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 23:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(7);
                Levels[selectedLevelNumber].SetActive(true);
                break;
            case 24:
                AddAlignmentComponent(3, SlingshotPositions[selectedLevelNumber],2);
                SetLifesCount(9);
                Levels[selectedLevelNumber].SetActive(true);
                break;
        }
        // Must run after the level is activated, because FindGameObjectsWithTag returns only
        // active objects and so skips pigs in the inactive levels.
        GameManager.instance.Pigs = new List<GameObject>(GameObject.FindGameObjectsWithTag("Pig"));
    }
    /// <summary>
    /// Clears GameManager.instance.Birds, then enables the first n birds and adds them in pool
    /// order, disabling the rest. With a pool of 14 and n = 4, birds 0 to 3 are active and 4 to 13
    /// are hidden. If n exceeds the pool size, every bird is used.
    /// </summary>
    void SetLifesCount(int n)
    {
        GameManager.instance.Birds.Clear();
        for (int i = 0; i < redBirds.Length; i++)
        {
            if (i < n)
            {
                redBirds[i].SetActive(true);
                GameManager.instance.Birds.Add(redBirds[i]);
            }
            else
                redBirds[i].SetActive(false);
        }
    }
    /// <summary>
    /// Starts a GoKit tween of this transform to its own current position, lasting 0.03 times its
    /// 2D distance from the origin. For position (10, 0) the distance from (1, 0) is 9, giving 0.3
    /// seconds. When the tween ends it is completed and destroyed, and then redBirds[index]'s
    /// collider radius becomes Constants.BirdColliderRadiusBig.
    /// </summary>
    public void MoveBirdsPosition(int index)
    {
        transform.positionTo(Vector2.Distance(transform.position / 10, transform.position) / 30, transform.position)
              .setOnCompleteHandler((x) =>
              {
                  x.complete();
                  x.destroy();
                  redBirds[index].GetComponent<CircleCollider2D>().radius = Constants.BirdColliderRadiusBig;
              });
    }
}
