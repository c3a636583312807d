/*
 * Animates an experience bar: the filled part, "Progress_on", grows toward the full width of
 * "Progress_off", while points and level are stored in PlayerPrefs. updatePoint turns added points
 * into a pixel width, stores it under ADD_WIDTH and sets allowProgressUpdate. Update then grows
 * the bar by at most 2.5 per frame. When the bar reaches full width, it calls levelUp and restarts
 * the bar from zero. On pause and on quit the bar width is saved under WIDTH, so updatePoint(0) in
 * Start can resume an unfinished animation. showCompletePoint fills the bar and sets isCompleted,
 * after which updatePoint returns at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointManager : MonoBehaviour {

	public GameObject completeImg;

	// レベルに応じた必要なパッション数
	private static int[] maxPointArray = {0, 9, 10, 20, 30, 33, 36, 42, 51, 63, 78, 96, 117, 141, 168, 198, 231, 267, 306, 348, 393, 441, 492, 546, 603, 663, 726, 792, 861, 933, 1008, 1086, 1167, 1251, 1338, 1428, 1521, 1600};
	/// <summary>
	/// Start caches this from Progress_off, and Update treats it as a full bar.
	/// </summary>
	private static float maxWidth = 0;
	/// <summary>
	/// updatePoint sets this, and Update clears it once the bar reaches the width that the stored
	/// points call for.
	/// </summary>
	private static bool allowProgressUpdate = false;
	private static bool isCompleted = false;

	// Use this for initialization
	void Awake () {
		// isCompleted is static, so it survives scene reloads and the complete image stays
		// visible.
		if(!isCompleted) {
			this.completeImg.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		RectTransform rt2 = GameObject.Find("Progress_off").GetComponent<RectTransform> ();
		maxWidth = rt2.sizeDelta.x;
		// Tutorial mode zeroes the points and skips the initial redraw.
		if (CommonDefine.isTutorialMode) {
			PlayerPrefs.SetInt (CommonDefine.POINT, 0);
		} else {
			updatePoint (0);
		}
	}

	// Update is called once per frame
	void Update () {

		// フォトフレームのレベルアップの際には、
		// 経験値バーがだんだんに増えていくように見せる
		if (allowProgressUpdate) {
			GameObject tempObject = GameObject.Find ("Progress_on");
			RectTransform rt = tempObject.GetComponent<RectTransform>();

			float currentWidth = rt.sizeDelta.x;	// 現在の経験値の幅

			float addWidth = PlayerPrefs.GetFloat (CommonDefine.ADD_WIDTH, 0);


			// Each frame adds 2.5 while at least that much width is pending. Otherwise it adds the
			// remainder, or 1 once nothing is pending. The height is always 45.
			if (addWidth >= 2.5f) {
				rt.sizeDelta = new Vector2(currentWidth + 2.5f, 45);
			} else if(addWidth < 2.5f) {

				if(addWidth > 0) {
					rt.sizeDelta = new Vector2(currentWidth + addWidth, 45);
				} else if(addWidth <= 0) {
					rt.sizeDelta = new Vector2(currentWidth + 1, 45);
				}


				int nowPoint = PlayerPrefs.GetInt (CommonDefine.POINT, 0);
				int nowLevel = PlayerPrefs.GetInt (CommonDefine.LEVEL, 1);

				// The target width equals maxWidth divided by the points needed, times the points
				// held. For example, a width of 300 at level 2 (10 needed) with 4 points gives
				// 120, and growth stops once the bar reaches it.
				float tempWidth = maxWidth / (maxPointArray [nowLevel]); 
				float subWidth = tempWidth * nowPoint;
				if(currentWidth >= subWidth) {
					allowProgressUpdate = false;
					PlayerPrefs.SetFloat(CommonDefine.ADD_WIDTH, 0);
				}
			}
			// A full bar resets to zero and levels up. Any pending width then keeps filling the
			// next level.
			if (currentWidth >= maxWidth) {
				rt.sizeDelta = new Vector2 (0, 45);
				levelUp ();
			}

			// The pending width drops by 2.5 per frame, whatever was actually added, and is stored
			// with a floor of 0.
			addWidth = addWidth - 2.5f;
			if (addWidth > 0) {
				PlayerPrefs.SetFloat (CommonDefine.ADD_WIDTH, addWidth);
			} else {
				PlayerPrefs.SetFloat (CommonDefine.ADD_WIDTH, 0);
			}
		}
	}

	// 経験値を増やす
	public static void updatePoint(int addPoint) {
		if (isCompleted) {
			return;
		}
		int nowPoint = PlayerPrefs.GetInt (CommonDefine.POINT, 0);
		int nowLevel = PlayerPrefs.GetInt (CommonDefine.LEVEL, 1);

		if (CommonDefine.isTutorialMode) {
			nowLevel = 1;
			PlayerPrefs.SetInt(CommonDefine.LEVEL, 1);
		}

		// The cap keeps the starting level index at 35 or lower within maxPointArray.
		if (nowLevel > 35) {
			nowLevel = 35;
		}

		GameObject progressBar = GameObject.Find ("Progress_on");
		RectTransform rt = progressBar.GetComponent<RectTransform>();

		float progressWidth = rt.sizeDelta.x;

		// A zero addition only redraws. If an animation is pending, it restores the saved width
		// and resumes. Otherwise it draws the width from the stored points.
		if (addPoint == 0) {
			float addWidth = PlayerPrefs.GetFloat (CommonDefine.ADD_WIDTH, 0);

			if (addWidth > 0) {
				float currentWidth = PlayerPrefs.GetFloat (CommonDefine.WIDTH, progressWidth);
				rt.sizeDelta = new Vector2 (currentWidth, 45);
				allowProgressUpdate = true;
			} else {
				RectTransform rt2 = GameObject.Find ("Progress_off").GetComponent<RectTransform> ();
				float maxWidth = rt2.sizeDelta.x;

				float tempWidth = maxWidth / (maxPointArray [nowLevel]); 
				float subWidth = tempWidth * nowPoint;
				rt.sizeDelta = new Vector2 (subWidth, 45);
			}
		} else {

			RectTransform rt2 = GameObject.Find ("Progress_off").GetComponent<RectTransform> ();
			float maxWidth = rt2.sizeDelta.x;

			int sumPoint = nowPoint + addPoint;
			int restPoint = 0;
			int currentLevel = nowLevel;
			int useNowPoint = nowPoint;
			bool isLevelUp = false;
			bool isNotEnd = true;
			float updateWidth = 0;

			PlayerPrefs.SetFloat (CommonDefine.ADD_WIDTH, 0);
			while (isNotEnd) {
				// The loop walks up the levels, spending points. For example, level 1 (9 needed)
				// with 5 held plus 10 added: 15 minus 9 is 6 or more, so 4 points finish level 1
				// and 6 remain. At level 2, 6 falls short of 10 and ends the loop. With a width of
				// 300, that queues 133 plus 180 pixels and stores 6 points.
				int diffPoint = sumPoint - (maxPointArray [currentLevel]);
				if (diffPoint >= 0) {
					if (restPoint == 0) {
						useNowPoint = (maxPointArray [currentLevel] - nowPoint);
						restPoint = addPoint - (maxPointArray [currentLevel] - nowPoint);
					} else {
						useNowPoint = maxPointArray [currentLevel];
						restPoint = restPoint - maxPointArray [currentLevel];
					}
					isLevelUp = true;

					float tempWidth = maxWidth / maxPointArray [currentLevel]; 
					// Each completed level's share is truncated to a whole number. Only the last,
					// partial level keeps its fraction.
					updateWidth += (int)(tempWidth * useNowPoint);

					currentLevel = currentLevel + 1;
					sumPoint = restPoint;
				} else {
					if (!isLevelUp) {
						useNowPoint = addPoint;
					} else {
						useNowPoint = restPoint;
					}
					isNotEnd = false;
					float tempWidth = maxWidth / maxPointArray [currentLevel]; 
					updateWidth += (tempWidth * useNowPoint);
				}
			}
			// After a level-up the stored points are those left over in the new level. Otherwise
			// they are simply the old points plus the new ones.
			if (isLevelUp) {
				PlayerPrefs.SetInt (CommonDefine.POINT, useNowPoint);
			} else {
				PlayerPrefs.SetInt (CommonDefine.POINT, sumPoint);
			}
			PlayerPrefs.SetFloat (CommonDefine.ADD_WIDTH, updateWidth);
			allowProgressUpdate = true;
		}
	}

	// レベルアップ
	private static void levelUp() {
		// Levels here are saved only by this method. Update calls it each time the bar fills.
		int level = PlayerPrefs.GetInt (CommonDefine.LEVEL, 0);
		PlayerPrefs.SetInt (CommonDefine.LEVEL, level + 1);
		GameObject dialogView = GameObject.Find("ManagerObject").GetComponent<CanvasManager>().dialogView;
		DialogManager manager = dialogView.GetComponent<DialogManager> ();

		if (CommonDefine.isTutorialMode) {
			manager.showDialog(CommonDefine.dialogType.open_diary, CommonDefine.diaryType.tutorial);
		} else {
			manager.showDialog(CommonDefine.dialogType.open_diary, CommonDefine.diaryType.nomal);
			int reviewCount = PlayerPrefs.GetInt (CommonDefine.REVIEW_COUNT, 0);
			int reviewEnabled = PlayerPrefs.GetInt (CommonDefine.REVIEW_ENABLE, 0);

			// The review flag is set at the first level-up where the count is already 3, which is
			// the fourth counted one, and the count keeps rising afterward.
			if(reviewEnabled == 0 && reviewCount >= 3) {
				// レビューを促す画面表示フラグをたてる
				PlayerPrefs.SetInt(CommonDefine.REVIEW_ENABLE, 1);
			}
			PlayerPrefs.SetInt(CommonDefine.REVIEW_COUNT, reviewCount + 1);
		}
	}

	// フォトフレームのレベルが最大になった時
	public void showCompletePoint() {
		completeImg.SetActive(true);
		RectTransform rt2 = GameObject.Find ("Progress_off").GetComponent<RectTransform> ();
		float maxWidth = rt2.sizeDelta.x;
		GameObject tempObject = GameObject.Find ("Progress_on");
		RectTransform rt = tempObject.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2 (maxWidth, 45);
		isCompleted = true;
	}

	// アプリがバックグラウンドに落ちた時、経験値の表示を次回起動時までに合わせるため
	private void OnApplicationPause(bool pauseStatus) {
		// Saves the drawn width so that updatePoint(0) can restore it while width is still
		// pending.
		if(pauseStatus)
		{
			GameObject tempObject = GameObject.Find ("Progress_on");
			RectTransform rt = tempObject.GetComponent<RectTransform>();
			float subWidth = rt.sizeDelta.x;
			PlayerPrefs.SetFloat(CommonDefine.WIDTH, subWidth);
		}else{
		}
	}

	// アプリ終了時
	private void OnApplicationQuit()  {
		GameObject tempObject = GameObject.Find ("Progress_on");
		RectTransform rt = tempObject.GetComponent<RectTransform>();
		float subWidth = rt.sizeDelta.x;
		PlayerPrefs.SetFloat(CommonDefine.WIDTH, subWidth);
	}
}
