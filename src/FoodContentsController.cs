/*
 * Builds four food item buttons at Start from parallel arrays of display name, animation key,
 * thumbnail path and price, one ItemButtonObjectController per index, placed under parents.
 * Clicking a button hands that controller to the dialog manager as itemType and opens the use-item
 * dialog. In tutorial mode a click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodContentsController : MonoBehaviour {

	/// <summary>
	/// All four arrays are parallel: index i in each describes the same item, and the loop in Start
	/// reads exactly four entries.
	/// </summary>
	private string[] itemNameArray = { "にぼし","ごはん","缶詰","金の缶詰" };
	private string[] itemAnimeArray = { "niboshi","catfood","nekokan","gold_nekokan" };
	private string[] itemImageArray = { 
		"canvas_image/item/food/1_item_thumb_niboshi",
		"canvas_image/item/food/1_item_thumb_food",
		"canvas_image/item/food/1_item_thumb_silverfood",
		"canvas_image/item/food/1_item_thumb_goldfood",
	};

	private string[] priceArray = { "10", "20", "30", "500" };

	[SerializeField]
	private GameObject food_prefab;
	[SerializeField]
	private GameObject parents;

	private Text dummy;

	// Use this for initialization
	void Start () {
		for( int i = 0; i < 4; i++  ){
			GameObject obj = Instantiate(food_prefab);

			// Text + Animation set
			// object is ItemButtonObjectController in food_prefab
			ItemButtonObjectController bt = obj.GetComponent<ItemButtonObjectController>();
			bt.itemName.text = itemNameArray[i].ToString();
			// Renames the button's GameObject to the animation key, so the key travels to the
			// dialog as the object's name.
			bt.name = itemAnimeArray[i].ToString();
			// bt is declared inside the loop body, so each lambda captures its own controller and
			// not the last one created.
			bt.button.onClick.AddListener (() => clickItem (bt));

			// Image set
			Texture2D imgLoad = Resources.Load (itemImageArray[i].ToString()) as Texture2D;
			bt.itemImage.sprite = Sprite.Create (imgLoad, new Rect (0, 0, imgLoad.width, imgLoad.height), Vector2.zero);

			// Price set
			Text priceText = bt.priceImage.GetComponentInChildren<Text>();
			priceText.text = priceArray[i].ToString();

			// Parent set
			obj.transform.SetParent (parents.transform, false);
		}
	}

	private void clickItem (ItemButtonObjectController bt) {

		// The return comes before any dialog lookup, so tutorial mode never touches DialogManager.
		if (CommonDefine.isTutorialMode) {
			// チュートリアル中なら、アイテム使用不可
			return;
		}

		GameObject dialogView = GameObject.Find ("ManagerObject").GetComponent<CanvasManager> ().dialogView;
		DialogManager dm = dialogView.GetComponent<DialogManager> ();

		dm.itemType = bt;

		dm.showDialog (CommonDefine.dialogType.useItem, null);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
