/*
 * Registers itself as the panel whose button and image GameOverAd fills, and asks GameOverAd for
 * an ad when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour {

    public Button promoAdButton;
    public Image PromoAdImage;
    public static GameOverPanel instance;

    private void Awake()
    {
        instance = this;
    }

    void Start () {
        GameOverAd.instance.ShowAd(PromoAdImage);
	}
}
