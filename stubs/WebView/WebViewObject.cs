// Stand-in for the web-view plugin (a native renderer, not rebuilt): it keeps the page address, margins and
// visibility it is given in readable properties and logs them; no page is fetched or drawn.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);

	public Callback OnMessage { get; private set; }
	public string Url { get; private set; }
	public int MarginLeft { get; private set; }
	public int MarginTop { get; private set; }
	public int MarginRight { get; private set; }
	public int MarginBottom { get; private set; }
	public bool Visible { get; private set; }

	public void Init(Callback cb = null)
	{
		OnMessage = cb;
		Debug.Log("WebView: Init");
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebView: LoadURL " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		MarginLeft = left; MarginTop = top; MarginRight = right; MarginBottom = bottom;
		Debug.Log("WebView: SetMargins " + left + "," + top + "," + right + "," + bottom);
	}

	public void SetVisibility(bool v)
	{
		Visible = v;
		Debug.Log("WebView: SetVisibility " + v);
	}
}
