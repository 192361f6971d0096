// Stand-in for NGUI's widgets, which can't be had here: they keep what the scripts set; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour { public string normalSprite; }
public class UILabel : MonoBehaviour { public string text = ""; }
public class UISprite : MonoBehaviour { public int height; }
public class UITexture : MonoBehaviour { public Texture mainTexture; }
public class UIRoot : MonoBehaviour { public bool fitHeight, fitWidth; }
public class UIScrollView : MonoBehaviour { public void ResetPosition () {} }

public class UITable : MonoBehaviour {
	public void Reposition () {}
	public List<Transform> GetChildList () { return new List<Transform> (transform.children); }
}

public class UICenterOnChild : MonoBehaviour {
	public Action<GameObject> onCenter;
	public void CenterOn (Transform target) { onCenter?.Invoke (target.gameObject); }
}
