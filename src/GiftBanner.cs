/*
 * A tappable gift entry: a tap asks the screen controller to confirm it, and the success or
 * failure handler shows the server's message in the notification dialog, then unsubscribes both
 * handlers from the static gift events.
 */
using UnityEngine;

public class GiftBanner : MonoBehaviour {

	public int pointNeed;
	public string giftCode;
	public string ID;
	public string imgLink;
	public GameObject txtDiem;
	public MainScreenController mainScreenController;

	void OnClick(){
		mainScreenController.showDialogConfirm (this);
	}

	public void getGiftSuccess(){
		mainScreenController.dialogNotification.show (ServerComunication.toastNotification + " " + giftCode);
		removeHandlers ();
	}

	public void getGiftFailed(){
		mainScreenController.dialogNotification.show (ServerComunication.toastNotification);
		removeHandlers ();
	}

	void removeHandlers(){
		ServerComunication.onGetGiftSuccess -= new ServerComunication.OnGetGiftSuccess (getGiftSuccess);
		ServerComunication.onGetGiftFailed -= new ServerComunication.OnGetGiftFailed (getGiftFailed);
	}
}
