/*
 * Controls the settings menu: sound and push toggles saved in PlayerPrefs as 0 for off and 1 for
 * on, links that open external store pages, the terms web view, and the licence dialog. Awake
 * restores both toggles and applies the mute state before any button is pressed. Because the
 * default is 0, sound starts muted on a first launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {

	public Button menuButton;
	public GameObject menuView;
	public Button closeButton;
	public Button soundButton;
	public Button pushButton;

	private int soundStatus;
	private int pushStatus;

	// Use this for initialization
	void Awake () {

		// Read in Awake, so SoundManager.instance must already be assigned when this component
		// wakes.
		soundStatus = PlayerPrefs.GetInt (CommonDefine.SOUND, 0);
		setButtonImage (soundButton, soundStatus);

		if (soundStatus == 1) {
			SoundManager.instance.Mute (false);
		}else{
			SoundManager.instance.Mute (true);
		}

		pushStatus = PlayerPrefs.GetInt (CommonDefine.PUSH, 0);
		setButtonImage (pushButton, pushStatus);
	}

	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}

	public void ShowMenu() {
		menuView.SetActive (true);
	}
		
	public void CloseMenu() {
		menuView.SetActive (false);
	}

	public void SoundButtonPushed() {
		// Only 0 and 1 are handled. Any other stored value leaves the toggle, the saved value and
		// the mute state unchanged.
		if (soundStatus == 0) {
			soundStatus = 1;

			PlayerPrefs.SetInt (CommonDefine.SOUND, soundStatus);

			setButtonImage (soundButton, soundStatus);

			SoundManager.instance.Mute (false);

		} else if (soundStatus == 1) {
			soundStatus = 0;

			PlayerPrefs.SetInt (CommonDefine.SOUND, soundStatus);

			setButtonImage (soundButton, soundStatus);

			SoundManager.instance.Mute (true);
		}

	}

	public void PushButtonPushed() {
		if(pushStatus == 0) {
			pushStatus = 1;

			PlayerPrefs.SetInt (CommonDefine.PUSH, pushStatus);

			setButtonImage (pushButton, pushStatus);
		} else if (pushStatus == 1) {
			pushStatus = 0;

			PlayerPrefs.SetInt (CommonDefine.PUSH, pushStatus);

			setButtonImage (pushButton, pushStatus);
		}
	}

	public void OpenDokuha() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.comicportal");
	}

	public void OpenPotHunter() {
		Application.OpenURL("https://store.example/apps/pothunter");
	}

	public void OpenTerms() {
		// Uses the first object tagged "WebView". If none exists, indexing the empty array throws
		// before the menu closes.
		GameObject[] oResources =  GameObject.FindGameObjectsWithTag("WebView");
		WebViewManager obj = oResources[0].GetComponent<WebViewManager>();
		obj.ShowWebView();

		CloseMenu ();
	}

	public void OpenLicence() {
		CloseMenu ();

		GameObject dialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
		DialogManager dm = dialogView.GetComponent<DialogManager> ();
		dm.showDialog (CommonDefine.dialogType.licence, null);
	}

	/// <summary>
	/// Status 0 shows a grey "OFF" button and 1 shows a blue "ON" button. Any other value leaves
	/// the button as it is.
	/// </summary>
	private void setButtonImage(Button bt, int status) {
		if(status == 0) {
			// off
			Image bgImage = bt.GetComponent<Image> ();
			bgImage.color = new Color (203f / 255f, 203f / 255f, 203f / 255f);
			Text txt = bt.GetComponentInChildren<Text> ();
			txt.text = "OFF";
		} else if(status == 1) {
			// on
			Image bgImage = bt.GetComponent<Image> ();
			bgImage.color = new Color (84f / 255f, 188f / 255f, 243f / 255f);
			Text txt = bt.GetComponentInChildren<Text> ();
			txt.text = "ON";
		}
	}
}
