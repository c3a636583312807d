using UnityEngine;

/// <summary>
/// 各画面(ダイアログ、日記、日記リスト、2ボタンダイアログ)を保持し、画面が空いているかを返す.
/// </summary>
public class CanvasManager : MonoBehaviour {

	public GameObject dialogView;
	public GameObject diaryView;
	public GameObject diaryListView;
	public GameObject doubleButtonDialogView;

	void Awake () {
		// 日記の状態を読み込む (AdManagerのAwakeが前回の日付を上書きする前に行う)
		CommonDefine.SetDiaryStatus ();
	}

	/// <summary>
	/// どの画面も表示されていなければtrue. 表示中ならfalseを返し, DialogManagerは表示を待たせる.
	/// </summary>
	public bool CheckViewStatus () {
		if (dialogView.GetComponent<DialogManager> ().view.activeSelf) {
			return false;
		}
		if (diaryView.activeSelf || diaryListView.activeSelf) {
			return false;
		}
		if (doubleButtonDialogView.GetComponent<DoubleButtonDialogManager> ().dialog.activeSelf) {
			return false;
		}
		return true;
	}
}
