/*
 * Sets the shared tutorial flag in Awake from the saved TUTORIAL preference, where 0 or a missing
 * key means tutorial mode, and opens the welcome dialog in Start when the flag is on.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

	void Awake () {
		int isTutorialDone = PlayerPrefs.GetInt( CommonDefine.TUTORIAL, 0 );
		if( isTutorialDone == 0 ) {
			CommonDefine.isTutorialMode = true;
		} else {
			CommonDefine.isTutorialMode = false;
		}
		CommonDefine.CheckLatestVersion();
	}

	void Start () {
		if( CommonDefine.isTutorialMode ) {
			GameObject dialog = GameObject.Find ("ManagerObject").GetComponent<CanvasManager>().dialogView;
			DialogManager dialogManager = dialog.GetComponent<DialogManager>();
			dialogManager.showDialog ( CommonDefine.dialogType.welcome, null );
		}
	}
}
