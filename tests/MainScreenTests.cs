/*
 * Each test starts the app through Program with the sample data and a user name or guest, feeds it
 * command lines, and checks the printout, the controller's fields and the saved preferences. The
 * constructor resets preferences, remote values and the Updated subscribers. Start brings a fresh
 * scene and server, and Run sends more lines to the same scene.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// The engine, the scripts and the start keep static state: these tests run one at a time, in one class.
public class MainScreenTests {
	static MainScreenController main => Program.main;
	static string Note () => main.dialogNotification.lblMessage.text;

	public MainScreenTests () {
		PlayerPrefs.DeleteAll ();
		RemoteSettings.values.Clear ();
		// Clears the private field behind the Updated event, dropping handlers left by controllers
		// from earlier tests.
		typeof (RemoteSettings).GetField ("Updated", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
	}

	static string Start (string user, params string[] lines) {
		// With empty input, Main returns after its first "wait 0" and leaves the scene loaded for
		// the test to drive.
		Console.SetIn (new StringReader (""));
		Program.Main (new [] { AppContext.BaseDirectory + "../../../../stubs/data.json", user });
		return Run (lines);
	}

	static string Run (params string[] lines) {
		var output = new StringWriter ();
		// Only the output of the given lines is returned; what startup prints is not.
		Console.SetOut (output);
		foreach (var line in lines)
			Program.Run (line);
		return output.ToString ();
	}

	[Fact]
	public void StartUpSetsTheWebViewAndShowsPrivacyUntilClosed () {
		Start ("an");
		Assert.Equal (252, main.uniWebView.insets.bottom);
		Assert.False (main.uniWebView.showSpinner || main.uniWebView.backButtonEnable);
		Assert.Equal (main.GOOGLEPLAY_STORE_LINK, main.lblStoreLink.text);
		Assert.True (main.screenPrivacy.activeSelf);
		// Closing the privacy screen is remembered across scenes, because preferences are cleared
		// only between tests, so the third start keeps it hidden.
		Start ("an", "closePrivacyScreen");
		Assert.False (main.screenPrivacy.activeSelf);
		Start ("an");
		Assert.False (main.screenPrivacy.activeSelf);
	}

	static float[] Dots () {
		return main.slideDotTable.GetChildList ().ConvertAll (t => t.localScale.x).ToArray ();
	}

	[Fact]
	public void TopBannersSlideAndWrapAndTheCentredDotGrows () {
		Start ("an", "wait 5");
		// After "wait 5" the middle dot is centred; two steps back wrap from 1 to 0 to 2, and one
		// step forward wraps from 2 to 0.
		Assert.Equal (new [] { 0.05f, 0.1f, 0.05f }, Dots ());
		Run ("centerPreviousChild", "centerPreviousChild");
		Assert.Equal (new [] { 0.05f, 0.05f, 0.1f }, Dots ());
		Run ("centerNextChild");
		Assert.Equal (new [] { 0.1f, 0.05f, 0.05f }, Dots ());
		Run ("openGroupGift", "centerNextChild");
		Assert.Equal (0.1f, Dots () [0]);
	}

	[Fact]
	public void TabsShowTheirGroupAndSprites () {
		Start ("an", "closePrivacyScreen");
		// The active tab's button shows its 2 sprite and the other buttons their 1 sprite.
		Assert.Contains ("shown: screenMain bottomMenu\nbtHome: home1 | btGift: gift1 | btShop: shop2 | btSetting: setting1", Run ("openGroupWeb"));
		Assert.True (main.uniWebView.shown);
		Assert.Contains ("shown: groupGift screenMain bottomMenu\nbtHome: home1 | btGift: gift2 | btShop: shop1 | btSetting: setting1", Run ("openGroupGift"));
		Assert.Contains ("shown: groupSetting screenMain bottomMenu\nbtHome: home1 | btGift: gift1 | btShop: shop1 | btSetting: setting2", Run ("openGroupSetting"));
		Assert.Contains ("shown: groupTimeLine screenMain bottomMenu\nbtHome: home2 | btGift: gift1 | btShop: shop1 | btSetting: setting1", Run ("openGroupTimeLine"));
		// With isShowWebView set to 0, the web tab shows textComingSoon and keeps the web view
		// hidden.
		Assert.Contains ("shown: screenMain bottomMenu textComingSoon\n", Run ("remote isShowWebView 0", "openGroupWeb"));
		Assert.False (main.uniWebView.shown);
	}

	[Fact]
	public void AGuestIsSentHomeWithTheLoginDialog () {
		foreach (var tap in new [] { "openGroupGift", "openGroupSetting", "openInviteScreen" }) {
			// Each tap gets a new guest scene already on the web tab, and each one ends on the
			// timeline with the login dialog.
			Start ("guest", "closePrivacyScreen", "openGroupWeb");
			Assert.Contains ("shown: groupTimeLine screenMain bottomMenu dialogLoginConfirm\n", Run (tap));
		}
		Assert.Contains ("shown: groupTimeLine screenMain bottomMenu\n", Run ("hideDialogLogin"));
		Assert.Contains ("shown: groupTimeLine screenLogin bottomMenu background\n", Run ("openLoginScreen"));
		Assert.True (main.uiRoot.fitHeight && !main.uiRoot.fitWidth);
	}

	[Fact]
	public void ScreensOpenAndClose () {
		Start ("an", "closePrivacyScreen");
		Assert.Contains ("shown: groupTimeLine screenInvite bottomMenu\n", Run ("openInviteScreen"));
		Assert.Same (main.androidQRImg, main.DownloadLinkQR.mainTexture);
		Assert.Contains ("shown: groupTimeLine screenMain bottomMenu\n", Run ("closeInviteScreen"));
		Assert.Contains ("shown: groupTimeLine screenPointManager bottomMenu\n", Run ("openPointManagerScreen"));
		Assert.Contains ("shown: groupGift screenMain bottomMenu\n", Run ("gotoGiftScreen"));
		Assert.Contains ("shown: groupGift screenUserInformation bottomMenu\n", Run ("openUserInformationScreen"));
		Assert.Contains ("shown: groupGift screenMain bottomMenu\n", Run ("closeUserInformationScreen"));
		Assert.Contains ("shown: groupGift screenMain bottomMenu dialogConfirm\n", Run ("gift 0"));
		Assert.Contains ("shown: groupGift screenMain bottomMenu\n", Run ("hideDialogConfirm"));
	}

	[Fact]
	public void RemoteSettingsAreSavedAndANewLinkReloadsTheWebView () {
		// Both remote values land in the saved constants, and the new link is loaded at once.
		Start ("an", "remote WEB_LINK http://localhost/shop", "remote isShowWebView 0");
		Assert.Equal ("http://localhost/shop", main.uniWebView.loaded);
		Assert.Equal ("http://localhost/shop", MyConstant.getWebLink ());
		Assert.Equal (0, MyConstant.isShowWebView ());
	}

	[Fact]
	public void LogoutSignsOutClearsTheUserAndLoadsTheSceneAgain () {
		MyConstant.savePassword ("secret");
		MyConstant.saveLoginMethod ("google");
		Start ("an");
		var scene = main;
		var output = Run ("logout");
		Assert.Contains ("Facebook: logged out\nGoogle: signed out\n", output);
		Assert.Equal ("", MyConstant.getSavedUserName () + MyConstant.getSavedPassword () + MyConstant.getLoginMEthod ());
		Assert.True (MainScreenController.isLogingOut);
		Assert.NotSame (scene, main);
		Run ("remote WEB_LINK http://localhost/shop");
		Assert.Equal ("http://localhost/shop", main.uniWebView.loaded);
	}

	[Fact]
	public void ShareLinkStartsTheShareIntent () {
		// The share intent is only logged; the pattern checks its action, its type and the store
		// link in its text.
		Assert.Matches ("startActivity: setAction = android.intent.action.SEND; setType = text/plain; .*android.intent.extra.TEXT = .*https://play.google.com/store/apps/details\\?id=com.hh.hhmobile", Start ("an", "ShareLink"));
	}

	[Fact]
	public void DecreaseWebViewMarginLowersTheBottomInset () {
		Start ("an", "decreaseWebViewMargin");
		// One call lowers the bottom inset by 10, from 252.
		Assert.Equal (242, main.uniWebView.insets.bottom);
	}

	[Fact]
	public void TheGiftTableShowsRewardsThenVouchers () {
		// An empty command matches no method, so this only prints the state after startup: reward
		// gifts with their points, then the label, then a voucher.
		Assert.Contains ("gifts: THE100 100, THE50 50, preblblMaKhuyenMai, GIAM10\n", Start ("an", ""));
	}

	[Fact]
	public void RedeemingAGift () {
		Start ("binh", "gift 0");
		// This user is refused with a notification before any confirm dialog opens.
		Assert.Equal ("Bạn hãy cập nhật thông tin trong mục quản lý thông tin cá nhân!", Note ());
		Assert.False (main.dialogConfirm.activeSelf);
		Start ("an", "gift 0", "confirmGift");
		Assert.Equal ("Đổi quà thành công! THE100", Note ());
		Assert.Equal ("20", MainScreenController.userInformation.Point);
		Run ("gift 2", "confirmGift");
		Assert.Equal ("Đổi quà thành công! GIAM10", Note ());
		// After a success the banner's handlers have removed themselves, so no subscriber is left.
		Assert.Null (typeof (ServerComunication).GetField ("onGetGiftSuccess", BindingFlags.Static | BindingFlags.NonPublic).GetValue (null));
		Run ("gift 1", "confirmGift");
		Assert.Equal ("Bạn không đủ điểm!", Note ());
		// The refusal above is not the server's text. Raising the local points to 999 lets the
		// request through, the server refuses by its own count, and answered puts the points back
		// to 20.
		MainScreenController.userInformation.Point = "999";
		Run ("gift 1", "confirmGift");
		Assert.Equal ("Số điểm của bạn không đủ để đổi quà này.", Note ());
		Assert.Equal ("20", MainScreenController.userInformation.Point);
	}

	[Fact]
	public void AnInvitationCodeAddsPointsOnce () {
		Start ("an", "checkInvitationCode");
		// An empty code is refused with a message the server never sends.
		Assert.Equal ("Mã không được để trống.", Note ());
		// The name is emptied so the check below proves that a successful code refreshes the top
		// name.
		main.txtHomeUserName.text = "";
		Run ("type lblInviteCode BINH77", "checkInvitationCode");
		Assert.Equal ("Bạn được cộng 50 điểm!", Note ());
		// The sample user's points plus the 50 the invite adds give 170.
		Assert.Equal ("170", MainScreenController.userInformation.Point);
		Assert.Equal ("an", main.txtHomeUserName.text);
		// The code is still typed, so this fails on the device check, because this machine's id is
		// already recorded.
		Run ("checkInvitationCode");
		Assert.Equal ("Thiết bị này đã nhập mã mời.", Note ());
		Run ("type lblInviteCode NOPE", "checkInvitationCode");
		Assert.Equal ("Mã mời không tồn tại.", Note ());
	}
}
