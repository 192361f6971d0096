// The start: the Unity host's part. It builds MainScene, runs the scripts' lifecycle and frames,
// and delivers the taps and typing read from standard input. Usage: dotnet run --project example -- DATA USER
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public static class Program {
	static string serverUrl;
	/// <summary>
	/// main always points to the controller of the latest scene.
	/// </summary>
	public static MainScreenController main;

	public static void Main (string[] args) {
		serverUrl = new AppServer (args [0]).url;
		LoginRegisterController.isGuest = args [1] == "guest";
		MyConstant.saveUserName (LoginRegisterController.isGuest ? "" : args [1]);
		SceneManager.load = Load;
		SceneManager.LoadScene ("MainScene");
		// The first line is a made-up "wait 0". LoadScene only records the name, so a frame must
		// run to build the scene before any input is read; the loop ends when standard input does.
		for (string line = "wait 0"; line != null; line = Console.ReadLine ())
			Run (line);
	}

	public static void Load (string scene) {
		// On a reload the old controller gets OnDisable, then OnDestroy; on the first load main is
		// null and nothing is sent.
		main?.gameObject.SendMessage ("OnDisable");
		main?.gameObject.SendMessage ("OnDestroy");
		main = new GameObject (scene).AddComponent<MainScreenController> ();
		// Fills each public field by its type and names each new object after the field;
		// GiftBanner is skipped because prebRewardGift gets one below.
		foreach (var f in typeof (MainScreenController).GetFields ()) {
			var t = f.FieldType;
			if (t == typeof (Texture))
				f.SetValue (main, new Texture ());
			else if (t == typeof (GameObject))
				f.SetValue (main, new GameObject (f.Name));
			else if (t.IsSubclassOf (typeof (Component)) && t != typeof (GiftBanner))
				f.SetValue (main, new GameObject (f.Name).AddComponent (t));
			// Plain GameObject fields start active only if their name starts with preb or appears
			// in this list; every other screen starts hidden.
			if (f.GetValue (main) is GameObject g)
				g.SetActive (f.Name.StartsWith ("preb") || "screenMain groupTimeLine bottomMenu screenPrivacy".Contains (f.Name));
		}
		main.topAdBannerTable.gameObject.AddComponent<UICenterOnChild> ();
		main.topBannerArray = new GameObject [3];
		// Three banners and three dots, one dot per slide.
		for (int i = 0; i < 3; i++) {
			(main.topBannerArray [i] = new GameObject ("banner" + i)).transform.SetParent (main.topAdBannerTable.transform);
			new GameObject ("dot" + i).transform.SetParent (main.slideDotTable.transform);
		}
		main.bottomMenu.AddComponent<UISprite> ();
		var gift = main.prebRewardGift.AddComponent<GiftBanner> ();
		gift.mainScreenController = main;
		(gift.txtDiem = new GameObject ("txtDiem")).transform.SetParent (gift.transform);
		main.dialogNotification.lblMessage = new GameObject ("lblMessage").AddComponent<UILabel> ();
		main.dialogNotification.gameObject.SetActive (false);
		main.serverComunication.serverUrl = serverUrl;
		main.serverComunication.mainScreenController = main;
		main.uniWebView.url = MyConstant.getWebLink ();
		// Both objects get OnEnable before either gets Start.
		foreach (var m in new [] { "OnEnable", "Start" }) {
			main.gameObject.SendMessage (m);
			main.serverComunication.gameObject.SendMessage (m);
		}
	}

	public static void Run (string line) {
		// Splitting into at most three words lets typed text keep its spaces: "type lblInviteCode
		// BINH77" gives the command, the field and the text.
		var w = line.Split (' ', 3);
		try {
			if (w [0] == "type")
				((UILabel) typeof (MainScreenController).GetField (w [1]).GetValue (main)).text = w.Length > 2 ? w [2] : "";
			else if (w [0] == "gift")
				main.giftTable.GetChildList ().Where (t => t.GetComponent<GiftBanner> () != null).ElementAt (int.Parse (w [1])).gameObject.SendMessage ("OnClick");
			else if (w [0] == "remote") {
				RemoteSettings.values [w [1]] = w [2];
				RemoteSettings.ForceUpdate ();
			} else if (w [0] == "wait")
				for (int i = 0; i < float.Parse (w [1]) * 8; i++)
					MonoBehaviour.Frame (0.125f);
			else
				main.gameObject.SendMessage (w [0]);
		} catch (Exception e) {
			// The inner exception is the one the invoked method threw; the state is still printed
			// below.
			Debug.Log (e.InnerException ?? e);
		}
		// Zero-time frames, 1 ms apart, run until no coroutine is pending, so HTTP replies land
		// before the printout; repeating timers never hold this loop.
		do {
			Thread.Sleep (1);
			MonoBehaviour.Frame (0);
		} while (MonoBehaviour.pending);
		var fields = typeof (MainScreenController).GetFields ();
		Console.WriteLine ("shown: " + string.Join (" ", fields.Where (f => !f.Name.StartsWith ("preb") && (f.GetValue (main) as GameObject)?.activeSelf == true).Select (f => f.Name)));
		Console.WriteLine (string.Join (" | ", fields.Select (f => f.GetValue (main) switch {
			UILabel l => f.Name + ": " + l.text,
			UIButton b => f.Name + ": " + b.normalSprite,
			_ => null }).Where (s => s != null)));
		var web = main.uniWebView;
		Console.WriteLine ("web: " + web.url + " bottom " + web.insets.bottom + (web.shown ? " shown" : " hidden"));
		// A gift prints its code, plus its points while txtDiem is shown; other children print
		// their names.
		Console.WriteLine ("gifts: " + string.Join (", ", main.giftTable.GetChildList ().Select (t => t.GetComponent<GiftBanner> () is GiftBanner b
			? b.giftCode + (b.txtDiem.activeSelf ? " " + b.pointNeed : "") : t.gameObject.name)));
		if (main.dialogNotification.gameObject.activeSelf)
			Console.WriteLine ("notification: " + main.dialogNotification.lblMessage.text);
	}
}
