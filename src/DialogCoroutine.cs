using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs delayed dialog checks on a GameObject of its own, created in init, and then asks the
/// scene's DialogManager to show any waiting dialog.
/// </summary>
public class DialogCoroutine : MonoBehaviour {
	private static DialogCoroutine self;

	/// <summary>
	/// The new object's component is kept in the static field, so every later call starts its
	/// coroutines there rather than on the caller's object.
	/// </summary>
	public void init(){
		// Create MonoBehaviour For Coroutine
		GameObject dummyObj = new GameObject("DialogCoroutine");
		self = dummyObj.AddComponent<DialogCoroutine>();
	}

	/// <summary>
	/// init must run first, because self stays null until then. "dialog" waits 3 seconds,
	/// "tutorial" waits 15 seconds, and any other kind does nothing.
	/// </summary>
	public void CallWaitForSeconds(string kind){
		switch (kind) {
		case "dialog":
			self.StartCoroutine (DoCallWaitForSeconds_DIALOG());
			break;
		case "tutorial":
			self.StartCoroutine (DoCallWaitForSeconds_FINISH_TUTORIAL());
			break;
		}
	}

	IEnumerator DoCallWaitForSeconds_FINISH_TUTORIAL () 
	{
		yield return new WaitForSeconds(15);

		GameObject obj = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
		DialogManager dialogManager = obj.GetComponent<DialogManager> ();

		dialogManager.CheckWaitingDialog ();
	}

	IEnumerator DoCallWaitForSeconds_DIALOG () 
	{
		yield return new WaitForSeconds(3);

		GameObject obj = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
		DialogManager dialogManager = obj.GetComponent<DialogManager> ();

		dialogManager.CheckWaitingDialog ();
	}
}
