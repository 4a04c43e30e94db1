// Stand-in for the web-view plug-in's WebViewObject: no page is rendered; the URL it was told to
// load is shown on the screen (as the device's "WebView") while it is visible.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	string url;
	bool visible;

	public void Init(Action<string> cb, bool transparent = false) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { visible = v; Refresh(); }
	public void LoadURL(string url) { this.url = url; Refresh(); }
	void Refresh()
	{
		if (visible && url != null) Device.Show("WebView", "(web view) " + url);
		else Device.Hide("WebView");
	}
	void OnDestroy() { Device.Hide("WebView"); }
}
