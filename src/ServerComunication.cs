/*
 * Talks to the app server through JSON POSTs, each awaited by a coroutine that polls the task once
 * a frame, and reports outcomes through static events that any script can subscribe to. Start
 * launches loadData, which fetches a signed-in user's details and then the gift list. receiveGift
 * and checkInvitationCode each post one action and pass the reply through answered, which stores
 * the message and points before the matching success or failure event fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ServerComunication : MonoBehaviour {

	public string serverUrl;
	public MainScreenController mainScreenController;

	public static string toastNotification = "";

	public delegate void OnGetGiftSuccess ();
	public delegate void OnGetGiftFailed ();
	public delegate void OnGetGiftListSuccess ();
	public delegate void OnCheckInviteCodeSuccess ();
	public delegate void OnCheckInviteCodeFailed ();
	public static event OnGetGiftSuccess onGetGiftSuccess;
	public static event OnGetGiftFailed onGetGiftFailed;
	public static event OnGetGiftListSuccess onGetGiftListSuccess;
	public static event OnCheckInviteCodeSuccess onCheckInviteCodeSuccess;
	public static event OnCheckInviteCodeFailed onCheckInviteCodeFailed;

	static HttpClient client = new HttpClient ();

	void Start(){
		StartCoroutine (loadData ());
	}

	async Task<JObject> send(string path, object body){
		JObject request = JObject.FromObject (body);
		// Every request body gets the saved user name under User.
		request ["User"] = MyConstant.getSavedUserName ();
		HttpResponseMessage response = await client.PostAsync (serverUrl + path, new StringContent (request.ToString ()));
		return JObject.Parse (await response.Content.ReadAsStringAsync ());
	}

	//keeps the server's message and the user's points as the server now has them
	bool answered(JObject reply){
		toastNotification = (string) reply ["message"];
		// A null Point leaves the local points unchanged.
		if (reply ["Point"].Type != JTokenType.Null) {
			MainScreenController.userInformation.Point = (string) reply ["Point"];
		}
		return (bool) reply ["ok"];
	}

	IEnumerator loadData(){
		if (!LoginRegisterController.isGuest) {
			Task<JObject> user = send ("user", new {});
			while (!user.IsCompleted) yield return null;
			// A reply that is not ok keeps the previous user information.
			if ((bool) user.Result ["ok"]) {
				MainScreenController.userInformation = user.Result.ToObject<ObjectUserInfo> ();
				mainScreenController.updateTopUserName ();
			}
		}
		Task<JObject> gifts = send ("gifts", new {});
		while (!gifts.IsCompleted) yield return null;
		// The whole list is replaced before onGetGiftListSuccess fires, so handlers see the new
		// gifts.
		MainScreenController.giftList = gifts.Result ["gifts"].ToObject<List<ObjectGiftList>> ();
		onGetGiftListSuccess?.Invoke ();
	}

	public IEnumerator receiveGift(string ID){
		Task<JObject> reply = send ("gift", new { ID });
		while (!reply.IsCompleted) yield return null;
		if (answered (reply.Result)) {
			onGetGiftSuccess?.Invoke ();
		} else {
			onGetGiftFailed?.Invoke ();
		}
	}

	public IEnumerator checkInvitationCode(ObjectUserInviteCode code){
		Task<JObject> reply = send ("code", code);
		while (!reply.IsCompleted) yield return null;
		if (answered (reply.Result)) {
			// The top user name is refreshed before the success event fires.
			mainScreenController.updateTopUserName ();
			onCheckInviteCodeSuccess?.Invoke ();
		} else {
			onCheckInviteCodeFailed?.Invoke ();
		}
	}
}
