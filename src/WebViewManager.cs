/*
 * Controls a UniWebView placed between a header and the ad banner, hiding it whenever a page loads
 * successfully; ShowWebView and CloseButtonPushed toggle it together with its base object.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebViewManager : MonoBehaviour {
    public GameObject baseWebView;
    public GameObject header;

    public UniWebView uniWebView;

	void Start () {
        uniWebView.OnLoadComplete += OnLoadComplete; // bind the event handler
        uniWebView.InsetsForScreenOreitation += InsetsForScreenOreitation; // setup custom edge insets
	}

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
        if (success) {
        	uniWebView.Hide();     
        } else {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
        }
    }

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
        RectTransform headerRectTransform = header.GetComponent<RectTransform>();
        float headerRectTransformHeight = headerRectTransform.sizeDelta.y/2;
        
        float nowScreenHeight = Screen.height;
        // The header's half height is scaled from a 1334-pixel reference screen: a sizeDelta
        // height of 200 on a 667-pixel screen gives 100 times 0.5, a 50-pixel top inset, and the
        // bottom inset is the ad height.
        float rate = nowScreenHeight/1334f;
        
        float webBaseTopMargin = rate * headerRectTransformHeight;
        int intMarginTop = (int)webBaseTopMargin;
        return new UniWebViewEdgeInsets(intMarginTop, 0, AdMobManager.adActualHeight, 0);
    }

	void Update () {
	}

    public void ShowWebView() {
        uniWebView.Show();
        baseWebView.SetActive(true); 
    }

    public void CloseButtonPushed() {
        baseWebView.SetActive(false);    
        uniWebView.Hide();   
    }
}
