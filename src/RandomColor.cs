/*
 * Colours a background image and sets a background sprite at start from the saved choices, and
 * lets menu buttons cycle through both. Each change is stored in PlayerPrefs and sent as an
 * analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class RandomColor : MonoBehaviour
{
    public static RandomColor instance;
    public Color[] Colors2;
    public int currentColorIndex;
    /// <summary>
    /// Exclusive upper bound for the random starting colour index, so it must not exceed
    /// Colors2.Length or indexing throws.
    /// </summary>
    public int size;
    public Image bg;
    public Sprite[] GameBackgrounds;
    public GameObject Background;
    public int currentBgIndex;
    void Start()
    {
        instance = this;
        // The flag is set only once the player changes colour, so until then each launch picks a
        // random colour.
        if (PlayerPrefs.GetInt("UserColorChangeStatus") != 0)
        {
            currentColorIndex = PlayerPrefs.GetInt("UserSelectedColorIndex");
            bg.color = Colors2[PlayerPrefs.GetInt("UserSelectedColorIndex")];
        }
        else
        {
            int colorIndex = UnityEngine.Random.Range(0, size);
            currentColorIndex = colorIndex;
            bg.color = Colors2[colorIndex];
        }
        currentBgIndex = PlayerPrefs.GetInt("UserSelectedBgIndex");
        Background.transform.GetChild(0).GetComponent<Image>().sprite = GameBackgrounds[PlayerPrefs.GetInt("UserSelectedBgIndex")];
        // Index 0 leaves the child's active state as the scene set it; any other index turns the
        // child on.
        if (PlayerPrefs.GetInt("UserSelectedBgIndex") == 0)
        {
        }
        else
        {
            Background.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void OnColorChange()
    {
        PlayerPrefs.SetInt("UserColorChangeStatus", 1);
        // Wraps from the last colour to the first. With five colours, index 4 goes to 0.
        if (currentColorIndex == Colors2.Length - 1)
        {
            currentColorIndex = 0;
            PlayerPrefs.SetInt("UserSelectedColorIndex", currentColorIndex);
        }
        else
        {
            currentColorIndex++;
            PlayerPrefs.SetInt("UserSelectedColorIndex", currentColorIndex);
        }
        bg.color = Colors2[currentColorIndex];
        // The reported index is read back from PlayerPrefs, so it matches the saved value.
        Analytics.CustomEvent("USER_COLOR:", new Dictionary<string, object>
        {
            {"COLOR_INDEX",PlayerPrefs.GetInt("UserSelectedColorIndex") }

        });
    }

    /// <summary>
    /// Cycles the background index the same way OnColorChange cycles colours. obj must hold a Text,
    /// which shows the label followed by the index. Index 0 uses the plain label and is the only
    /// case that hides bgObj.
    /// </summary>
    public void ChangeBackground(GameObject obj, GameObject bgObj)
    {
        if (currentBgIndex == GameBackgrounds.Length - 1)
        {
            currentBgIndex = 0;
        }
        else
        {
            currentBgIndex++;
        }
        Background.transform.GetChild(0).GetComponent<Image>().sprite = GameBackgrounds[currentBgIndex];
        obj.GetComponent<Text>().text = "背景" + currentBgIndex.ToString();
        if (currentBgIndex == 0)
        {
            obj.GetComponent<Text>().text = "背景";
            bgObj.SetActive(false);
        }
        else
        {
            bgObj.SetActive(true);
        }
        PlayerPrefs.SetInt("UserSelectedBgIndex", currentBgIndex);
        Analytics.CustomEvent("USER_BACKGROUND:", new Dictionary<string, object>
        {
            {"BACKGROUND_INDEX",PlayerPrefs.GetInt("UserSelectedBgIndex") }
        });
    }
}
