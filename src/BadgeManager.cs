using UnityEngine;

/// <summary>
/// 日記リストボタンの「new」バッジ. 開放済みで未読の日記があれば表示する.
/// </summary>
public class BadgeManager : MonoBehaviour {

	[SerializeField]
	private GameObject badge;

	private static BadgeManager self;

	void Awake () {
		self = this;
	}

	void Start () {
		SetBadge ();
	}

	public static void SetBadge () {
		// 起動前は何もしない
		if (self == null) {
			return;
		}

		bool isNew = false;
		foreach (int status in CommonDefine.nomalDiaryStatus) {
			if (status == (int)CommonDefine.diaryStatus.open) {
				isNew = true;
			}
		}
		foreach (int status in CommonDefine.specialDiaryStatus) {
			if (status == (int)CommonDefine.diaryStatus.open) {
				isNew = true;
			}
		}
		self.badge.SetActive (isNew);
	}
}
