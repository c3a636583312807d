using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the UI references for one food button.
/// </summary>
public class ItemButtonObjectController : MonoBehaviour {

	public Image itemImage;
	public Text itemName;
	public Image priceImage;
	public Button button;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
