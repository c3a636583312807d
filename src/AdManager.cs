/*
 * Shows in-game item ads (a poster, a flyer or a balloon) and a Nend interstitial at launch. Awake
 * restores the saved play-time counter and the last day, Start decides whether an item ad is due,
 * and Update then polls the ad networks every frame until the chosen ad is ready or has failed.
 * The play-time counter is shared: Update adds to it and saves it every frame, and showAd resets
 * it to zero in memory and in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdManager : MonoBehaviour
{
	[SerializeField]private GameObject posterAd;
	[SerializeField]private GameObject flyerAd;
	[SerializeField]private GameObject bookAd;
    [SerializeField]public GameObject baloonAd;
    /// <summary>
    /// Seconds of play since the last item ad was shown. It is saved as an int, so the fraction of
    /// a second is lost on reload.
    /// </summary>
    private float itemAdDuration;
	/// <summary>
	/// Picks the item ad in use, from 0 to 2: 0 is the poster, 1 is the flyer and 2 is the balloon.
	/// </summary>
	private int random_item;
	private bool isCheckAd;
    private bool isStarting;
    private int day;
    public static bool isReadyNendInterstisial = false;


    void Awake(){
        itemAdDuration = PlayerPrefs.GetInt(CommonDefine.TIME_ITEM_AD, 0);
        day = PlayerPrefs.GetInt(CommonDefine.DAY, DateTime.Now.Day);
        PlayerPrefs.SetInt(CommonDefine.DAY, DateTime.Now.Day);
        posterAd.SetActive(false);
		flyerAd.SetActive(false);
        baloonAd.SetActive(false);
        
    }
	// Use this for initialization
	void Start ()
    {
        NendUnityPlugin.AD.NendAdInterstitial.Instance.Load("YOUR_NEND_API_KEY", "YOUR_NEND_SPOT_ID");
        NendUnityPlugin.AD.NendAdInterstitial.Instance.AdLoaded += OnFinishLoadInterstitialAd;

        isStarting = true;
		// The check is strictly greater than 300: a saved 300 shows no ad, while 301 does.
		if (itemAdDuration > 300) {
            
			// With int arguments, Random.Range leaves out the max value, so the result is 0, 1 or
			// 2.
			random_item = Mathf.RoundToInt (UnityEngine.Random.Range (0, 3));
			isCheckAd = true;
		}
        if (day != DateTime.Now.Day)
        {
            random_item = Mathf.RoundToInt(UnityEngine.Random.Range(0, 3));
            isCheckAd = true;
            return;
        }
	}


    public void OnFinishLoadInterstitialAd(object sender, NendUnityPlugin.AD.NendAdInterstitialLoadEventArgs args)
    {
        // Only the first load after Start shows the interstitial at once, and not in tutorial
        // mode. A later load only raises the static ready flag.
        if (isStarting && !CommonDefine.isTutorialMode)
        {
            NendUnityPlugin.AD.NendAdInterstitial.Instance.Show();
            isStarting = false;
            isReadyNendInterstisial = false;
        }
        else
            isReadyNendInterstisial = true;
    }
    // Update is called once per frame
    void Update ()
    {
        itemAdDuration += Time.deltaTime;
        PlayerPrefs.SetInt(CommonDefine.TIME_ITEM_AD, (int)itemAdDuration);
        if (isCheckAd)  
        {
            switch (random_item)
            {
                case 0:
                    // A failed status, or any status other than loading, stops polling. Loading
                    // keeps polling on the next frame, and success shows the ad.
                    if (AdMobManager.AdMobInterstitialStatus == AdMobManager.InterstitialStatus.failed)
                    {
                        isCheckAd = false;
                    }
                    else if (AdMobManager.AdMobInterstitialStatus == AdMobManager.InterstitialStatus.succcsess)
                    {
                        showAd(adKind.item);
                        isCheckAd = false;
                    }
                    else if (AdMobManager.AdMobInterstitialStatus != AdMobManager.InterstitialStatus.loading)
                    {
                        isCheckAd = false;
                    }
                    break;

                case 1:
                    if (AdMobManager.AdMobInterstitialStatus == AdMobManager.InterstitialStatus.failed)
                    {
                        isCheckAd = false;
                    }
                    else if (AdMobManager.AdMobInterstitialStatus == AdMobManager.InterstitialStatus.succcsess)
                    {
                        showAd(adKind.item);
                        isCheckAd = false;
                    }
                    else if (AdMobManager.AdMobInterstitialStatus != AdMobManager.InterstitialStatus.loading)
                    {
                        isCheckAd = false;
                    }
                    break;
                case 2:
                    // Calls CanPlayVideo again every frame and waits for the ready flag. This case
                    // never gives up, so polling goes on until the flag is set.
                    SmaAdVideoPlugin.Instance.CanPlayVideo();
                    if (SmaAdManager.isSmaAdReady)
                    {
                        showAd(adKind.item);
                        isCheckAd = false;
                    }
                    break;
                default:
                    isCheckAd = false;
                    break;
            }
        }
    }

    void showAd(adKind kind)
    {
        if (kind == adKind.item)
        {
            // Resets the counter both in memory and in PlayerPrefs, so the next item ad needs
            // another 300 or more seconds.
            itemAdDuration = 0;
            switch (random_item)
            {
                case 0:
                    Button btnPoster = posterAd.GetComponent<Button>();
                    btnPoster.onClick.AddListener(() => clickedAd(CommonDefine.dialogType.posterAd));
                    PlayerPrefs.SetInt(CommonDefine.TIME_ITEM_AD, 0);
                    posterAd.SetActive(true);
                    break;
                case 1:
                    Button btnFlyer = flyerAd.GetComponent<Button>();
                    btnFlyer.onClick.AddListener(() => clickedAd(CommonDefine.dialogType.flyerAd));
                    PlayerPrefs.SetInt(CommonDefine.TIME_ITEM_AD, 0);
                    flyerAd.SetActive(true);
                    break;
                case 2:
                    // The balloon adds no listener here. Its click goes through clickedBaloonAd.
                    baloonAd.SetActive(true);
                    PlayerPrefs.SetInt(CommonDefine.TIME_ITEM_AD, 0);
                    break;
                default:
                    break;
            }
        }
            
    }

    public void clickedAd(CommonDefine.dialogType kind)
	{
		// Finds the manager by its object name on every click, so a scene object named
		// "ManagerObject" with a CanvasManager must exist.
		GameObject gObject = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
		DialogManager dialogManager = gObject.GetComponent<DialogManager> ();
		dialogManager.showDialog (kind);

		// Hides only the ad that was clicked, after its dialog has opened.
		switch (kind) {
		case CommonDefine.dialogType.flyerAd:
			flyerAd.SetActive (false);
			break;
		case CommonDefine.dialogType.posterAd:
			posterAd.SetActive (false);
			break;
		default:
			break;
		}

	}


    public void clickedBaloonAd()
    {
        GameObject gObject = GameObject.Find("ManagerObject").GetComponent<CanvasManager>().dialogView;
        DialogManager dialogManager = gObject.GetComponent<DialogManager>();
        dialogManager.showDialog(CommonDefine.dialogType.balloonAd);
        baloonAd.SetActive(false);
    }

    public void showAppList()
    {
        GameObject gObject = GameObject.Find("ManagerObject").GetComponent<CanvasManager>().dialogView;
        DialogManager dialogManager = gObject.GetComponent<DialogManager>();
        // Opens the bookAd dialog with a null second argument, and it changes no ad object.
        dialogManager.showDialog(CommonDefine.dialogType.bookAd, null);
    }

    /// <summary>
    /// showAd acts only on item. Passing dialog does nothing.
    /// </summary>
    public enum adKind
    {
        item,dialog
    }
}
