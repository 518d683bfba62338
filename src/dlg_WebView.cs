/*
 * Adds a web view to this object and opens the given URL. Its top margin is 70 units scaled to the
 * screen width against 800, so a 1600-pixel-wide screen gets 140. Messages from the page's
 * JavaScript are logged.
 */
using UnityEngine;

public class dlg_WebView : MonoBehaviour {
	public GameObject parent;
	private WebViewObject webViewObject;

	public void Init(string Url){
		gameObject.name = "WebViewObject";
		webViewObject = gameObject.AddComponent<WebViewObject>();
		webViewObject.Init((str) => {
			Debug.Log(string.Format("CallFromJS[{0}]", str));
		});

		float scale = Screen.width / 800f ;

		webViewObject.SetMargins(20, (int)((20+50)*scale), 20, 20);
		webViewObject.LoadURL(Url);
		webViewObject.SetVisibility(true);

	}

	void BTN_Close()
	{
		Destroy(gameObject);
	}


	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

}
