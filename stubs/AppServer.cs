// Stand-in for the app's own server, which can't be had here: a small working replacement on this machine's loopback.
// It keeps users, gifts and used devices in memory, read from a JSON file (a sample: stubs/data.json).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class AppServer {
	public string url;
	JObject data;
	HashSet<string> devices = new HashSet<string> ();

	public AppServer (string file) {
		data = JObject.Parse (File.ReadAllText (file));
		var free = new TcpListener (IPAddress.Loopback, 0);
		free.Start ();
		url = "http://127.0.0.1:" + ((IPEndPoint) free.LocalEndpoint).Port + "/";
		free.Stop ();
		var listener = new HttpListener ();
		listener.Prefixes.Add (url);
		listener.Start ();
		new Thread (() => { while (true) Serve (listener.GetContext ()); }) { IsBackground = true }.Start ();
	}

	void Serve (HttpListenerContext context) {
		var request = JObject.Parse (new StreamReader (context.Request.InputStream).ReadToEnd ());
		JObject reply;
		lock (data)
			reply = Answer (context.Request.Url.AbsolutePath, request);
		context.Response.OutputStream.Write (Encoding.UTF8.GetBytes (reply.ToString ()));
		context.Response.Close ();
	}

	static JObject Reply (bool ok, string message, JToken user = null) {
		return new JObject { ["ok"] = ok, ["message"] = message, ["Point"] = user? ["Point"] };
	}

	JObject Answer (string path, JObject request) {
		if (path == "/gifts")
			return new JObject { ["ok"] = true, ["gifts"] = data ["gifts"] };
		var users = data ["users"];
		var user = users.FirstOrDefault (u => (string) u ["Name"] == (string) request ["User"]);
		if (user == null)
			return Reply (false, "Không tìm thấy tài khoản.");
		if (path == "/user")
			return new JObject (user.Children ()) { ["ok"] = true };
		int points = (int) user ["Point"];
		if (path == "/gift") {
			int cost = (int) data ["gifts"].First (g => (string) g ["ID"] == (string) request ["ID"]) ["Point"];
			if (points < cost)
				return Reply (false, "Số điểm của bạn không đủ để đổi quà này.", user);
			user ["Point"] = (points - cost).ToString ();
			return Reply (true, "Đổi quà thành công!", user);
		}
		var owner = users.FirstOrDefault (u => (string) u ["InviteCode"] == (string) request ["Code"]);
		if (owner == null)
			return Reply (false, "Mã mời không tồn tại.", user);
		if (owner == user)
			return Reply (false, "Bạn không thể nhập mã mời của chính mình.", user);
		if (!devices.Add ((string) request ["DeviceId"]))
			return Reply (false, "Thiết bị này đã nhập mã mời.", user);
		user ["Point"] = (points + (int) data ["invitePoints"]).ToString ();
		return Reply (true, "Bạn được cộng " + data ["invitePoints"] + " điểm!", user);
	}
}
