/*
 * Runs the main screen of the app. A bottom tab bar switches between a web view, a timeline with
 * an auto-sliding banner carousel, a gift list and settings. Sub-screens such as invite, point
 * manager and user information replace the main screen while they are open. Start sizes the web
 * view's bottom inset from the screen aspect ratio and starts the carousel timer, and
 * OnEnable/OnDisable pair the web view, server and carousel subscriptions. Server results arrive
 * through static ServerComunication events and shared static fields such as userInformation and
 * giftList. A gift claim needs showDialogConfirm before confirmGift, because the first stores
 * selectedGift.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Google;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class MainScreenController : MonoBehaviour
{
	/// <summary>
	/// Public, so a value set in the inspector replaces this default; Start copies it into
	/// lblStoreLink.
	/// </summary>
	public string GOOGLEPLAY_STORE_LINK = "https://play.google.com/store/apps/details?id=com.hh.hhmobile";
	public string APPLE_STORE_LINK = "";

	public float topBannerSlideTime = 5.0f;

	/// <summary>
	/// Static, so it is shared by every instance and keeps its value when the scene reloads; the
	/// gift and profile checks read Phone, Address and Point from it.
	/// </summary>
	public static ObjectUserInfo userInformation = new ObjectUserInfo ();
	/// <summary>
	/// Filled outside this class; createGiftTableData turns it into rows once getGiftListSuccess
	/// fires.
	/// </summary>
	public static List<ObjectGiftList> giftList = new List<ObjectGiftList> ();
	/// <summary>
	/// Set by logout after the scene load is queued; being static, it outlives that reload.
	/// </summary>
	public static bool isLogingOut = false;

	public GameObject groupWeb;
	public GameObject groupTimeLine;
	public GameObject groupGift;
	public GameObject groupSetting;

	public GameObject screenInvite;
	public GameObject screenPointManager;
	public GameObject screenUserInformation;
	public GameObject screenPrivacy;
	public GameObject screenMain;
	public GameObject screenLogin;
	public GameObject loginScreenBG;

	public GameObject bottomMenu;
	public GameObject textComingSoon;

	public UIButton btHome;
	public UIButton btGift;
	public UIButton btShop;
	public UIButton btSetting;
	public UIButton btNotify;

	public UniWebView uniWebView;

	float bottomMenuHeight;
	float bottomMenuHeightRatio;
	/// <summary>
	/// Computed once in Start and lowered by decreaseWebViewMargin; it is kept as a float and
	/// truncated only when written to the insets.
	/// </summary>
	float webViewBottomMargin;

	public ServerComunication serverComunication;

	public UILabel lblInviteCode;
	public UILabel txtHomeUserName;
	public UILabel lblStoreLink;

	public ToastMessage toastMessage;
	public DialogNotification dialogNotification;
	public GameObject prebLblDoiThuong;
	public GameObject preblblMaKhuyenMai;
	public GameObject prebRewardGift;
	public GameObject prebVoucherBanner;
	public GameObject dialogConfirm;
	public GameObject dialogLoginConfirm;

	public UITable giftTable;
	public UITable topAdBannerTable;
	public GameObject[] topBannerArray;
	public UIScrollView groupHomeScrollView;
	public UIScrollView giftScrollView;

	public Texture androidQRImg;
	public Texture iOSQRImg;

	public UITexture DownloadLinkQR;

	public UITable slideDotTable;

	/// <summary>
	/// Index into topBannerArray of the banner that is centered now; both carousel directions move
	/// it, and slideCenterDone uses it to pick the highlighted dot.
	/// </summary>
	int topBannerCount = 0;

	/// <summary>
	/// Written by showDialogConfirm and read by confirmGift, so the confirm dialog always acts on
	/// the last banner that opened it.
	/// </summary>
	public GiftBanner selectedGift;

	public GameObject background;
	public UIRoot uiRoot;

	/// <summary>
	/// Each call lowers the margin by 10 and applies it at once, e.g. 255.4 becomes 245.4 and the
	/// inset becomes 245 after truncation.
	/// </summary>
	public void decreaseWebViewMargin(){
		webViewBottomMargin -= 10;
		uniWebView.insets.bottom = (int) webViewBottomMargin;
		Debug.Log("webViewBottomMargin = " + webViewBottomMargin);
	}

	// Use this for initialization
	void Start ()
	{
		bottomMenuHeight = bottomMenu.GetComponent<UISprite> ().height;
		bottomMenuHeightRatio = 10.91954f;
		float width = 375f;
		float height = 812f;
		// The cast comes before the division so it is not integer division; a 1080x1920 screen
		// gives 0.5625.
		float screenRatio = (float)Screen.width / Screen.height;
		// Compares the screen with the 375:812 reference ratio (about 0.4618), e.g. 0.5625 /
		// 0.4618 ≈ 1.218; at exactly 375:812 the result is 1 and the ratio stays 10.92.
		float webViewRatio = screenRatio/(width/height);
		Debug.Log ("screenRatio = " + screenRatio);

		bottomMenuHeightRatio *= webViewRatio;

		Debug.Log ("bottomMenuHeightRatio = " + bottomMenuHeightRatio);

		// The ratio is a percentage of screen height: 10.91954 × 1.218 ≈ 13.3, so a screenHeight
		// of 1920 gives 1920 / 100 × 13.3 ≈ 255.4.
		webViewBottomMargin = UniWebViewHelper.screenHeight / 100 * bottomMenuHeightRatio;
		Debug.Log ("webViewBottomMargin = " + webViewBottomMargin);

		Debug.Log("Screen.height" + Screen.height);

		uniWebView.SetShowSpinnerWhenLoading (false);
		uniWebView.insets.bottom = (int) webViewBottomMargin;
		uniWebView.backButtonEnable = false;

		// Subscribed here and removed in OnDestroy, so the handler lasts for the object's whole
		// life rather than one enable cycle.
		RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler (RemoteSettingsUpdated);

		// isShowPrivacy returns 1 until closePrivacyScreen stores 0, so the privacy screen only
		// appears until it is first dismissed.
		if (MyConstant.isShowPrivacy () == 0) {
			closePrivacyScreen ();
		}

		lblStoreLink.text = GOOGLEPLAY_STORE_LINK;

		// The first slide comes after topBannerSlideTime seconds and then repeats at that period;
		// the method is found by its string name, so renaming centerNextChild silently stops the
		// carousel.
		InvokeRepeating ("centerNextChild", topBannerSlideTime, topBannerSlideTime);
	}

	/// <summary>
	/// Wraps around: with three banners the index goes 1, 2, 0. CenterOn then raises onCenter,
	/// which slideCenterDone uses to move the highlighted dot.
	/// </summary>
	public void centerNextChild(){
		topBannerCount++;
		if (topBannerCount == topBannerArray.Length) {
			topBannerCount = 0;
		}
		topAdBannerTable.GetComponent<UICenterOnChild> ().CenterOn (topBannerArray[topBannerCount].transform);
	}

	/// <summary>
	/// Going below zero wraps to the last banner, e.g. index 2 with three banners.
	/// </summary>
	public void centerPreviousChild(){
		topBannerCount--;
		if (topBannerCount < 0) {
			topBannerCount = topBannerArray.Length - 1;
		}
		topAdBannerTable.GetComponent<UICenterOnChild> ().CenterOn (topBannerArray[topBannerCount].transform);

	}

	public void logout(){
		FB.LogOut ();//login by fb
		MyConstant.saveLoginMethod ("");

		GoogleSignIn.DefaultInstance.SignOut ();//login by gg

		// LoadScene takes effect later, so the credential clearing and flag below still run on
		// this instance.
		SceneManager.LoadScene ("MainScene");
		MyConstant.saveUserName ("");
		MyConstant.savePassword ("");
		isLogingOut = true;
	}
	//confirm before receive gift
	public void showDialogConfirm(GiftBanner giftObj){
		// The profile counts as incomplete when phone or address is empty or equals the fixed
		// marker text; in that case the dialog stays closed and selectedGift is left unchanged.
		if (userInformation.Phone.Equals("Chưa cập nhật") || userInformation.Phone.Equals("")
			|| userInformation.Address.Equals("") || userInformation.Address.Equals("Chưa cập nhật")) {
			dialogNotification.show ("Bạn hãy cập nhật thông tin trong mục quản lý thông tin cá nhân!");
			return;
		}
		dialogConfirm.SetActive (true);
		selectedGift = giftObj;
	}

	public void hideDialogConfirm(){
		dialogConfirm.SetActive (false);
	}

	public void hideDialogLogin(){
		dialogLoginConfirm.SetActive (false);
	}

	public void showDialogLogin(){
		dialogLoginConfirm.SetActive (true);
	}

	public void confirmGift(){
		
		// int.Parse throws if Point is not an integer string. The request only starts when the
		// points cover pointNeed, and the dialog closes in either branch.
		if (int.Parse (userInformation.Point) >= selectedGift.pointNeed) {
			StartCoroutine (serverComunication.receiveGift (selectedGift.ID));//run this because user has enough point

			// The handlers belong to selectedGift, so the banner that was chosen receives the
			// success or failure result.
			ServerComunication.onGetGiftSuccess += new ServerComunication.OnGetGiftSuccess (selectedGift.getGiftSuccess);
			ServerComunication.onGetGiftFailed += new ServerComunication.OnGetGiftFailed (selectedGift.getGiftFailed);

		} else {
			dialogNotification.show ("Bạn không đủ điểm!");
		}
		hideDialogConfirm ();
	}

	/// <summary>
	/// Builds the list in two passes: rows with Point above 0 first, then the preblblMaKhuyenMai
	/// header, then rows with Point equal to 0. Entries with a negative Point appear in neither
	/// pass.
	/// </summary>
	public void createGiftTableData(){
		for(int i = 0; i < giftList.Count; i++){//create tien thuong -> create voucher
			if(int.Parse(giftList[i].Point) > 0){//start with tien thuong
				GameObject objectGiftBanner = Instantiate (prebRewardGift, giftTable.transform, false);
				objectGiftBanner.GetComponent<GiftBanner>().pointNeed = int.Parse(giftList [i].Point);
				objectGiftBanner.GetComponent<GiftBanner>().giftCode = giftList [i].GiftCode;
				objectGiftBanner.GetComponent<GiftBanner>().ID = giftList [i].ID;
				objectGiftBanner.GetComponent<GiftBanner> ().imgLink = giftList [i].Images;
				objectGiftBanner.GetComponent<GiftBanner>().txtDiem.SetActive (true);
			}
		}

		Instantiate (preblblMaKhuyenMai, giftTable.transform, false);

		for(int i = 0; i < giftList.Count; i++){//start with voucher
			if (int.Parse (giftList [i].Point) == 0) {
				GameObject objectGiftBanner = Instantiate (prebRewardGift, giftTable.transform, false);
				// Voucher rows take Code rather than GiftCode, leave pointNeed unset and hide
				// txtDiem.
				objectGiftBanner.GetComponent<GiftBanner> ().giftCode = giftList [i].Code;
				objectGiftBanner.GetComponent<GiftBanner> ().ID = giftList [i].ID;
				objectGiftBanner.GetComponent<GiftBanner>().imgLink = giftList [i].Images;
				objectGiftBanner.GetComponent<GiftBanner>().txtDiem.SetActive (false);

			}
		}
		// Reposition lays out the new children first, so ResetPosition then works from the new
		// content bounds.
		giftTable.Reposition ();
		giftScrollView.ResetPosition ();		
	}

	/// <summary>
	/// An empty code is rejected locally. Otherwise the code is sent with the device identifier,
	/// and the reply comes back through checkInviteCodeSuccess or checkInviteCodeFailed.
	/// </summary>
	public void checkInvitationCode(){//used when input invitation code to get point
		if (lblInviteCode.text.Equals ("")) {
			dialogNotification.show ("Mã không được để trống.");
			return;
		}
		ObjectUserInviteCode user = new ObjectUserInviteCode ();
		user.Code = lblInviteCode.text;
		user.DeviceId = SystemInfo.deviceUniqueIdentifier;
		StartCoroutine(serverComunication.checkInvitationCode (user));
	}
	//after get point from invitation code, this function is called
	public void updateTopUserName(){
		txtHomeUserName.text = userInformation.Name;
	}

	/// <summary>
	/// WEB_LINK is read with the stored link as its default, so a missing remote key counts as
	/// unchanged. The web view reloads only when the value differs, and the value is stored
	/// afterwards. The show flag defaults to 1.
	/// </summary>
	void RemoteSettingsUpdated ()
	{
		Debug.Log ("**** GOT NEW REMOTE SETTINGS *****");
		MyConstant.setShowWebView (RemoteSettings.GetInt(MyConstant.KEY_IS_SHOW_WEBVIEW, 1));
		if (!RemoteSettings.GetString ("WEB_LINK", MyConstant.getWebLink()).Equals (MyConstant.getWebLink ())) {
			uniWebView.url = RemoteSettings.GetString ("WEB_LINK", MyConstant.getWebLink ());
			uniWebView.Reload ();
		}
		MyConstant.setWebLink (RemoteSettings.GetString ("WEB_LINK", MyConstant.getWebLink()));
		Debug.Log ("getWebLink " + MyConstant.getWebLink ());
		Debug.Log ("KEY_IS_SHOW_WEBVIEW  " + RemoteSettings.GetInt(MyConstant.KEY_IS_SHOW_WEBVIEW, 0));

	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Each subscription here is undone in OnDisable; removing a new delegate works because
	/// delegates with the same target and method compare equal.
	/// </summary>
	void OnEnable(){
		uniWebView.OnLoadComplete += OnLoadComplete;
		ServerComunication.onGetGiftListSuccess += new ServerComunication.OnGetGiftListSuccess (getGiftListSuccess);
		ServerComunication.onCheckInviteCodeSuccess += new ServerComunication.OnCheckInviteCodeSuccess (checkInviteCodeSuccess);
		ServerComunication.onCheckInviteCodeFailed += new ServerComunication.OnCheckInviteCodeFailed (checkInviteCodeFailed);
		topAdBannerTable.GetComponent<UICenterOnChild> ().onCenter += slideCenterDone;
	}

	void OnDisable(){
		uniWebView.OnLoadComplete -= OnLoadComplete;
		ServerComunication.onGetGiftListSuccess -= new ServerComunication.OnGetGiftListSuccess (getGiftListSuccess);
		ServerComunication.onCheckInviteCodeSuccess -= new ServerComunication.OnCheckInviteCodeSuccess (checkInviteCodeSuccess);
		ServerComunication.onCheckInviteCodeFailed -= new ServerComunication.OnCheckInviteCodeFailed (checkInviteCodeFailed);
		topAdBannerTable.GetComponent<UICenterOnChild> ().onCenter -= slideCenterDone;
	}

	void OnDestroy(){
		RemoteSettings.Updated -= new RemoteSettings.UpdatedEventHandler (RemoteSettingsUpdated);
	}

	/// <summary>
	/// Ignores centeredObject and uses topBannerCount instead. It does nothing unless both the
	/// timeline and the main screen are active, and it needs at least as many dots as banners. The
	/// current dot is scaled to 0.1 and the others to 0.05.
	/// </summary>
	void slideCenterDone(GameObject centeredObject){
		if (!groupTimeLine.activeSelf) {
			return;
		}
		if(!screenMain.activeSelf){
			return;
		}
		Debug.Log ("Center Done " + topBannerCount);
		resetallSlideDot ();
		slideDotTable.GetChildList () [topBannerCount].transform.localScale = new Vector3 (0.1f, 0.1f, 0);
	}

	void resetallSlideDot(){
		for(int i = 0; i < slideDotTable.GetChildList().Count; i++){
			slideDotTable.GetChildList () [i].transform.localScale = new Vector3 (0.05f, 0.05f, 0);
		}
	}

	/// <summary>
	/// The shared message is cleared after it is shown, so a later result cannot show stale text.
	/// </summary>
	void checkInviteCodeSuccess(){
		dialogNotification.show (ServerComunication.toastNotification);
		ServerComunication.toastNotification = "";
	}
	void checkInviteCodeFailed(){
		dialogNotification.show (ServerComunication.toastNotification);
		ServerComunication.toastNotification = "";
	}

	void getGiftListSuccess(){
		createGiftTableData ();
	}

	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			Debug.Log("Load Success " + errorMessage);
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}

	/// <summary>
	/// The web view is shown only when the flag equals 1; otherwise the coming-soon text appears. A
	/// sprite ending in 2 marks the active tab, so the shop button stands for this web group.
	/// </summary>
	public void openGroupWeb(){
		if (MyConstant.isShowWebView () == 1) {
			uniWebView.Show (false, UniWebViewTransitionEdge.None, 0.4f, null);
			textComingSoon.SetActive (false);
		} else {
			uniWebView.Hide (false, UniWebViewTransitionEdge.None, 0.4f, null);
			textComingSoon.SetActive (true);
		}
		groupTimeLine.SetActive (false);
		groupGift.SetActive (false);
		groupSetting.SetActive (false);
		btHome.normalSprite = "home1";
		btShop.normalSprite = "shop2";
		btGift.normalSprite = "gift1";
		btSetting.normalSprite = "setting1";
	}
	public void openGroupTimeLine(){
		uniWebView.Hide (false, UniWebViewTransitionEdge.None, 0.4f, null);
		groupTimeLine.SetActive (true);
		groupGift.SetActive (false);
		groupSetting.SetActive (false);
		textComingSoon.SetActive (false);
		btHome.normalSprite = "home2";
		btShop.normalSprite = "shop1";
		btGift.normalSprite = "gift1";
		btSetting.normalSprite = "setting1";
	}
	public void openGroupGift(){
		// Guests are sent to the timeline and offered the login dialog; openGroupSetting and
		// openInviteScreen use the same guard.
		if (LoginRegisterController.isGuest) {
			openGroupTimeLine ();
			showDialogLogin ();
			return;
		}
		uniWebView.Hide (false, UniWebViewTransitionEdge.None, 0.4f, null);
		groupTimeLine.SetActive (false);
		groupGift.SetActive (true);
		groupSetting.SetActive (false);
		textComingSoon.SetActive (false);
		btHome.normalSprite = "home1";
		btShop.normalSprite = "shop1";
		btGift.normalSprite = "gift2";
		btSetting.normalSprite = "setting1";
		// Unlike showDialogConfirm, this only warns; the gift tab stays open.
		if (userInformation.Phone.Equals("Chưa cập nhật") || userInformation.Phone.Equals("")
			|| userInformation.Address.Equals("") || userInformation.Address.Equals("Chưa cập nhật")) {
			dialogNotification.show ("Bạn hãy cập nhật thông tin trong mục quản lý thông tin cá nhân!");
		}
	}
	public void openGroupSetting(){
		if (LoginRegisterController.isGuest) {
			openGroupTimeLine ();
			showDialogLogin ();
			return;
		}
		groupTimeLine.SetActive (false);
		groupGift.SetActive (false);
		groupSetting.SetActive (true);
		uniWebView.Hide (false, UniWebViewTransitionEdge.None, 0.4f, null);
		textComingSoon.SetActive (false);
		btHome.normalSprite = "home1";
		btShop.normalSprite = "shop1";
		btGift.normalSprite = "gift1";
		btSetting.normalSprite = "setting2";
	}

	/// <summary>
	/// Storing 0 keeps the privacy screen hidden on later starts, because Start checks this value.
	/// </summary>
	public void closePrivacyScreen(){
		screenPrivacy.SetActive (false);
		MyConstant.setShowPrivacy (0);
	}

	public void openInviteScreen(){
		if (LoginRegisterController.isGuest) {
			openGroupTimeLine ();
			showDialogLogin ();
			return;
		}
		screenMain.SetActive (false);
		screenInvite.SetActive (true);
		// Always shows the Android QR image, whatever the platform.
		DownloadLinkQR.mainTexture = androidQRImg;

	}

	public void closeInviteScreen(){
		screenMain.SetActive (true);
		screenInvite.SetActive (false);
	}

	public void openLoginScreen(){
		dialogLoginConfirm.SetActive (false);
		// Switches UIRoot scaling to fit height for the login layout.
		uiRoot.fitHeight = true;
		uiRoot.fitWidth = false;

		background.SetActive (true);
		screenLogin.SetActive (true);
		screenMain.SetActive (false);
	}

	public void openPointManagerScreen(){
		screenMain.SetActive (false);
		screenPointManager.SetActive (true);
	}

	public void closePointManagerScreen(){
		screenMain.SetActive (true);
		screenPointManager.SetActive (false);
	}

	public void openUserInformationScreen(){
		screenMain.SetActive (false);
		screenUserInformation.SetActive (true);
	}

	public void closeUserInformationScreen(){
		screenMain.SetActive (true);
		screenUserInformation.SetActive (false);
	}

	/// <summary>
	/// The main screen is restored before openGroupGift runs, and that call may still redirect a
	/// guest to the timeline.
	/// </summary>
	public void gotoGiftScreen(){
		screenMain.SetActive (true);
		screenPointManager.SetActive (false);
		openGroupGift ();
	}

	/// <summary>
	/// Uses Unity's Android Java bridge to build a text/plain ACTION_SEND intent and start it from
	/// the current Unity activity, so it depends on running under Android. The Intent setters
	/// return the Intent itself, which is why they are called with Call&lt;AndroidJavaObject&gt;.
	/// </summary>
	public void ShareLink ()
	{
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
		intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), "Sử dụng App ZENDARIX Mobile để nhận nhiều phần quà hấp dẫn");//email subject
		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TITLE"), "Sử dụng App ZENDARIX Mobile để nhận nhiều phần quà hấp dẫn");//sms subject

		intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"),
			"Bạn chỉ cần tải app và nhập vào mã mời là bạn đã tích lũy được một số điểm để đổi những phần quà giá trị từ H&H ! "
			+ "https://play.google.com/store/apps/details?id=com.hh.hhmobile"
			+ "  #h&hmobileapp");//share text
		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);//start share activity
	}
}
