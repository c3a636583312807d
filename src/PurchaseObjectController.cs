using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// References for one purchase row; PurchaseManager.setList fills all three fields on each prefab
/// instance.
/// </summary>
public class PurchaseObjectController : MonoBehaviour
{
    public Text priceText;
    public Button button;
    public Text buttonText;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
