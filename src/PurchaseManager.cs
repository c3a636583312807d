/*
 * Builds the coin shop list and connects it to the Purchaser component on purchaseListView.
 * Opening the list calls InitializePurchasing with four product IDs. Once the store is ready, the
 * Purchaser passes its localized prices to setList, which creates one row per price. Picking a row
 * records the coin amount and price, then opens a purchase dialog. ChargeMoney sets the callback
 * that credits coins, maps the coin amount to a product ID and starts the purchase.
 */
using System.Collections.Generic;
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour {
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    public GameObject purchaseListView;
    [SerializeField]
    private GameObject purchaseList;
    [SerializeField]
    private GameObject purchaseListContents_prefab;
    private Purchaser purchaser;

    private static Dictionary<string, int> ip;

    /// <summary>
    /// Both arrays are read by row index, so their order has to match the order of the four product
    /// IDs.
    /// </summary>
    private string[] priceArray = {"￥120", "￥480", "￥840", "￥1,200"};
    private string[] coinArray = {"1,400", "5,950", "11,000", "17,500"};
    public string AddCoin = string.Empty;
    private static List<string> idList = new List<string>();

    // 金額
    private static string ChargeAmount = string.Empty;
    
    // Use this for initialization
    private void Awake() {
    }
    
    private void Start() {
        Button buttonComp = buyButton.GetComponent<Button>();
        buttonComp.onClick.AddListener(() =>
        {
            this.clickedButton();
        });

        // The Purchaser has to sit on the same object as purchaseListView.
        purchaser = purchaseListView.GetComponent<Purchaser>();

        // 閉じるが押された時の処理
        closeButton.onClick.AddListener(() =>
        {
            this.CloseView();
        });
    }
    
    // Update is called once per frame
    private void Update () {
    }

    public void setList(List<string> list) {
        
        for (int i = 0; i < list.Count; i++)
        {
            GameObject gameObject = (GameObject)Instantiate(purchaseListContents_prefab);
            PurchaseObjectController obj = gameObject.GetComponent<PurchaseObjectController>();

            obj.priceText.text = this.coinArray[i].ToString();
            // The row index is kept in the component's name and parsed back when the row is
            // clicked.
            obj.name = i.ToString();
            
            obj.button.onClick.AddListener(() =>
            {
                this.ClickPurchase(int.Parse(obj.name));
            });
            string str = list[i].ToString();
            // Prices longer than three characters get a comma after the first character. For
            // example, "1200" becomes "1,200円", while "480" becomes "480円".
            if (str.Length > 3) {
                str = str.Insert(1, ",");
            }
            str = str + "円";
            obj.buttonText.text = str;

            gameObject.transform.SetParent(purchaseList.transform, false);
        }
    }
    
    // 閉じるが押された時の処理 
    private void CloseView() {
        this.purchaseListView.SetActive(false);
    }

    // リストボタンが押されたらリストを表示する
    public void clickedButton() {

        List<string> list = new List<string>();
        list.Add("jp.catdiary.point.item1");
        list.Add("jp.catdiary.point.item2");
        list.Add("jp.catdiary.point.item3");
        list.Add("jp.catdiary.point.item4");
        this.purchaser.InitializePurchasing(list);
        this.purchaseListView.SetActive(true);
        
    }

    // 購入確認画面で、購入が押された時に、金額と購入するアイテムを確定させる
    private void ClickPurchase(int place) {
        this.purchaseListView.SetActive(false);
        // Removing the comma turns "1,400" into "1400", which is the form the switch in
        // ChargeMoney matches.
        AddCoin = this.coinArray[place].Replace(",", string.Empty);
        ChargeAmount = this.priceArray[place];
        
        GameObject dialogView = GameObject.Find("ManagerObject").GetComponent<CanvasManager>().dialogView;
        DialogManager manager = dialogView.GetComponent<DialogManager>();
        manager.showDialog(CommonDefine.dialogType.purchase, null);
    }
    
    // 課金処理
    public void ChargeMoney() {
        
        // The callback is set before the purchase starts so that ProcessPurchase can invoke it.
        // Coins are credited only when the product has a receipt.
        this.purchaser.onPurchaseProcess = (PurchaseEventArgs args) =>
        {
            if (args.purchasedProduct.hasReceipt) {
                MoneyManager.getMoney (int.Parse (AddCoin));
            } else {
                // 購入失敗
            }
            print("purchase: ----- transactionId:" + args.purchasedProduct.transactionID);
            return;
        };

        string itemKey = string.Empty;
        // This maps the coin amount back to its product ID. Any other value leaves itemKey empty.
        switch (AddCoin)
        {
            case "1400":
                itemKey = "jp.catdiary.point.item1";
                break;
            case "5950":
                itemKey = "jp.catdiary.point.item2";
                break;
            case "11000":
                itemKey = "jp.catdiary.point.item3";
                break;
            case "17500":
                itemKey = "jp.catdiary.point.item4";
                break;
            default:
                break;
        }

        
        // BuyProductID records this key, and ProcessPurchase compares against it to decide whether
        // to run the callback.
        this.purchaser.BuyProductID(itemKey);
        this.purchaseListView.SetActive(false);
    }
}
