// Stand-in for UniWebView, a web renderer that can't be had here: it keeps its url, insets and whether it shows;
// it renders nothing, so a reload reports a failed load.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None }
public struct UniWebViewEdgeInsets { public int bottom; }
public static class UniWebViewHelper { public static int screenHeight => Screen.height; }

public class UniWebView : MonoBehaviour {
	public string url, loaded;
	public UniWebViewEdgeInsets insets;
	public bool backButtonEnable = true, showSpinner = true, shown;
	public event Action<UniWebView, bool, string> OnLoadComplete;
	public void SetShowSpinnerWhenLoading (bool show) { showSpinner = show; }
	public void Reload () { loaded = url; OnLoadComplete?.Invoke (this, false, "nothing rendered: " + url); }
	public void Show (bool fade, UniWebViewTransitionEdge edge, float duration, Action finished) { shown = true; }
	public void Hide (bool fade, UniWebViewTransitionEdge edge, float duration, Action finished) { shown = false; }
}
