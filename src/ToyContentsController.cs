/*
 * Fills the parent with four toy buttons at startup and, outside tutorial mode, opens the use-item
 * dialog for whichever button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToyContentsController : MonoBehaviour
{
	[SerializeField]
	private GameObject toy_prefab;

	[SerializeField]
	private GameObject parents;

	/// <summary>
	/// The four arrays are parallel: index i gives one toy's label, animation key, thumbnail
	/// resource path and price text, and Start reads exactly indices 0 to 3.
	/// </summary>
	private string[] itemNameArray = {"毛糸", "ねこじゃらし", "ねずみ", "金のねずみ" };
	private string[] itemAnimeArray = {"keito" ,"neko_jarashi", "mouse", "gold_mouse"};
	private string[] itemImageArray = {"canvas_image/item/toy/1_item_thumb_ball", "canvas_image/item/toy/1_item_thumb_hand","canvas_image/item/toy/1_item_thumb_mouse","canvas_image/item/toy/1_item_thumb_golditem"};
	private string[] priceArray = {"10", "20", "30", "500" };

	void Start() {
		for( int i =0; i<4; i++) {
			GameObject imageObj = Instantiate(toy_prefab);
			ItemButtonObjectController bt = imageObj.GetComponent <ItemButtonObjectController>();
			bt.itemName.text = itemNameArray[i].ToString();
			bt.name = itemAnimeArray[i].ToString();
			// bt is declared inside the loop, so each listener captures its own button rather than
			// the last one.
			bt.button.onClick.AddListener(()=> clickItem(bt));
			Texture2D t = Resources.Load(itemImageArray[i].ToString()) as Texture2D;
			// The sprite covers the whole loaded texture, with its pivot at the bottom-left
			// corner.
			bt.itemImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
			Text priceImageText = bt.priceImage.GetComponentInChildren<Text>();
			priceImageText.text = priceArray[i].ToString();
			imageObj.transform.SetParent(parents.transform, false);
		}
	}
	void clickItem(ItemButtonObjectController bt) {
		if( CommonDefine.isTutorialMode == true )  return;
		GameObject dialog = GameObject.Find ("ManagerObject").GetComponent<CanvasManager>().dialogView;
		DialogManager dialogManager = dialog.GetComponent<DialogManager>();
		dialogManager.itemType = bt;
		dialogManager.showDialog ( CommonDefine.dialogType.useItem, null );
	}


	void Update () 
	{
	}
}
