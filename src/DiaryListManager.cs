/*
 * Builds the diary list screen: OpenList fills two grids with thumbnail buttons, five in the
 * special grid and 35 in the normal grid, then shows the parent panel. Each button gets its
 * thumbnail path and new-badge visibility from listImageSource, based on the status
 * CommonDefine.CheckStatus reports for that page and kind. Clicking a button calls openDiary,
 * which loads the page into the DiaryManager on the diary view, tears the list down through
 * CloseList and shows the diary view. setList creates fresh buttons on every OpenList, so
 * CloseList must destroy them or the grids would fill with duplicates.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiaryListManager : MonoBehaviour {

	[SerializeField]
	private GameObject contents_prefab;
	[SerializeField]
	private GameObject specialContentsGrid;
	[SerializeField]
	private GameObject nomalContentsGrid;
	[SerializeField]
	private GameObject parents;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Pages are one-based: loop index 0 becomes page 1, and in the first loop index i maps to
	/// diary type special_(i+1).
	/// </summary>
	void setList() {
		for( int i = 0; i < 5; i++  ){

			GameObject obj = Instantiate(contents_prefab);

			Button bt  = obj.GetComponent<Button>();
			var outline = bt.GetComponent<Outline>();
			outline.enabled = false;

			// The prefab must have children named "Image" and "NewBadge"; if either is missing,
			// FindChild returns null and this line throws.
			GameObject imgObj = obj.transform.FindChild ("Image").gameObject;
			Image img = imgObj.GetComponent<Image>();

			GameObject badge = obj.transform.FindChild ("NewBadge").gameObject;

			// The page number is stored in the image object's name and parsed back when the button
			// is clicked, because a lambda that captured i would see its final value: a for loop
			// shares one variable across all iterations.
			img.name = (i + 1).ToString();

			// open Picture;
			bt.name = "special";
			// bt.name likewise carries the grid kind, "special" or "nomal", to openDiary, which
			// uses it to choose the diary type.
			bt.onClick.AddListener (() => openDiary (int.Parse(img.name), bt.name));

			string open_img = "";
			switch (i) {
			case 0:
				open_img = listImageSource (i + 1, CommonDefine.diaryType.special_1, CommonDefine.CheckStatus(i+1, CommonDefine.diaryType.special_1), badge);
				break;
			case 1:
				open_img = listImageSource (i + 1, CommonDefine.diaryType.special_2, CommonDefine.CheckStatus(i+1, CommonDefine.diaryType.special_2), badge);
				break;
			case 2:
				open_img = listImageSource (i + 1, CommonDefine.diaryType.special_3, CommonDefine.CheckStatus(i+1, CommonDefine.diaryType.special_3), badge);
				break;
			case 3:
				open_img = listImageSource (i + 1, CommonDefine.diaryType.special_4, CommonDefine.CheckStatus(i+1, CommonDefine.diaryType.special_4), badge);
				break;
			case 4:
				open_img = listImageSource (i + 1, CommonDefine.diaryType.special_5, CommonDefine.CheckStatus(i+1, CommonDefine.diaryType.special_5), badge);
				break;
			}

			// Resources.Load returns null for a path with no texture, and the width read on the
			// next line would then throw.
			Texture2D imgLoad = Resources.Load (open_img) as Texture2D;

			// The sprite covers the whole texture, and its pivot sits at the bottom-left corner
			// because of Vector2.zero.
			img.sprite = Sprite.Create (imgLoad, new Rect (0, 0, imgLoad.width, imgLoad.height), Vector2.zero);

			// Passing false to SetParent lets the layout of the grid place the button, instead of
			// keeping the prefab's world position.
			obj.transform.SetParent (specialContentsGrid.transform, false);
		}

		// All 35 normal pages, 1 to 35, share the single nomal type, so only the page number tells
		// them apart.
		for( int i = 0; i < 35; i++  ){


			GameObject obj = Instantiate(contents_prefab);

			Button bt  = obj.GetComponent<Button>();
			var outline = bt.GetComponent<Outline>();
			outline.enabled = false;

			GameObject imgObj = obj.transform.FindChild ("Image").gameObject;
			Image img = imgObj.GetComponent<Image>();

			GameObject badge = obj.transform.FindChild ("NewBadge").gameObject;

			img.name = (i + 1).ToString();

			// open Picture;
			bt.name = "nomal";
			bt.onClick.AddListener (() => openDiary (int.Parse(img.name), bt.name));

			string open_img = listImageSource (i + 1, CommonDefine.diaryType.nomal, CommonDefine.CheckStatus(i+1, CommonDefine.diaryType.nomal), badge);

			Texture2D imgLoad = Resources.Load (open_img) as Texture2D;

			img.sprite = Sprite.Create (imgLoad, new Rect (0, 0, imgLoad.width, imgLoad.height), Vector2.zero);

			obj.transform.SetParent (nomalContentsGrid.transform, false);
		}
	}

	/// <summary>
	/// Chooses the thumbnail folder from kind and status and sets the badge. Open shows the badge,
	/// read uses the same open image with the badge hidden, and close uses the locked thumbnail.
	/// For example, page 7 of a nomal diary that is open gives
	/// "canvas_image/diary/nomal/image_open/thumb_img_dialy_007" with the badge shown. A status
	/// that matches none of the three branches leaves the prefix empty and the badge unchanged.
	/// </summary>
	private string listImageSource (int page, CommonDefine.diaryType diaryKind, CommonDefine.diaryStatus status, GameObject badge) {
		string thum_page = page.ToString ();
		string thum_image = "";

		if (diaryKind == CommonDefine.diaryType.nomal) {
			if (status == CommonDefine.diaryStatus.open) {
				thum_image = "canvas_image/diary/nomal/image_open/thumb_img_dialy_";
				badge.SetActive (true);

			} else if (status == CommonDefine.diaryStatus.read) {
				thum_image = "canvas_image/diary/nomal/image_open/thumb_img_dialy_";
				badge.SetActive (false);

			} else if (status == CommonDefine.diaryStatus.close) {
				thum_image = "canvas_image/diary/nomal/image_close/thumb_none_img_dialy_";
				badge.SetActive (false);
			}
		} else {
			if (status == CommonDefine.diaryStatus.open) {
				thum_image = "canvas_image/diary/special/image_open/thumb_img_dialy_gole_";
				badge.SetActive (true);

			} else if (status == CommonDefine.diaryStatus.read) {
				thum_image = "canvas_image/diary/special/image_open/thumb_img_dialy_gole_";
				badge.SetActive (false);

			} else if (status == CommonDefine.diaryStatus.close) {
				thum_image = "canvas_image/diary/special/image_close/thumb_none_img_dialy_gole_";
				badge.SetActive (false);
			}	
		}

		string open_img;
		// Zero-pads the page to three digits: 7 becomes "007", 12 becomes "012", and 123 stays as
		// it is.
		if (thum_page.Length == 1) {
			open_img = thum_image + "00" + thum_page;
		} else if (thum_page.Length == 2) {
			open_img = thum_image + "0" + thum_page;
		} else {
			open_img = thum_image + thum_page;
		}

		return open_img;
	}

	private void openDiary(int page, string type) {
		// Needs a scene object named "ManagerObject" with a CanvasManager component. Find returns
		// null without it, and the call chain would throw.
		GameObject diaryView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().diaryView;
		DiaryManager dm = diaryView.GetComponent<DiaryManager> ();

		if (type == "special") {
			// A special page outside 1–5 matches no case, so setDiary is skipped, but the list
			// still closes and the diary view still opens.
			switch (page) {
			case 1:
				// isNew is false so that the back button in DiaryManager rebuilds and reopens this
				// list instead of running the review check.
				dm.setDiary (page, CommonDefine.diaryType.special_1, false);
				break;
			case 2:
				dm.setDiary (page, CommonDefine.diaryType.special_2, false);
				break;
			case 3:
				dm.setDiary (page, CommonDefine.diaryType.special_3, false);
				break;
			case 4:
				dm.setDiary (page, CommonDefine.diaryType.special_4, false);
				break;
			case 5:
				dm.setDiary (page, CommonDefine.diaryType.special_5, false);
				break;
			}

		} else if (type == "nomal") {
			dm.setDiary (page, CommonDefine.diaryType.nomal, false);
		}

		CloseList ();

		diaryView.SetActive (true);
	}

	public void OpenList() {
		setList ();

		parents.SetActive (true);
	}

	public void CloseList() {

		// Destroy takes effect at the end of the frame, so the children are still present during
		// the rest of this frame.
		foreach (Transform n in specialContentsGrid.transform) {
			Destroy (n.gameObject);
		}

		foreach (Transform n in nomalContentsGrid.transform) {
			Destroy (n.gameObject);
		}

		parents.SetActive (false);
	}

}
