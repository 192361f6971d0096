/*
 * Wraps PlayerPrefs in static getters and setters under fixed keys, so values persist across
 * sessions and any class can reach them without an instance. Flags are ints where 1 means show,
 * and they default to 1 when unset. Strings default to empty, except the web link, which falls
 * back to a built-in address.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class MyConstant : MonoBehaviour {

	/// <summary>
	/// Also used as the RemoteSettings key in MainScreenController, so the remote name and the
	/// local key must stay the same.
	/// </summary>
	public static string KEY_IS_SHOW_WEBVIEW = "isShowWebView";
	public static string KEY_IS_SHOW_PRIVACY = "isShowPrivacy";
	public static string KEY_USER_NAME = "key_user_name";
	public static string KEY_PASSWORD = "key_pass_word";
	public static string KEY_LOGIN_METHOD = "key_login_method";
	public static string KEY_WEB_LINK = "key_web_link";

	public static void setWebLink(string link) {
		PlayerPrefs.SetString (KEY_WEB_LINK, link);
	}

	public static string getWebLink(){
		return PlayerPrefs.GetString (KEY_WEB_LINK, "https://www.cosmetics-shop.example/");
	}

	public static void saveUserName(string username){
		PlayerPrefs.SetString (KEY_USER_NAME, username);
	}

	public static void savePassword(string pass){
		PlayerPrefs.SetString (KEY_PASSWORD, pass);
	}

	public static void saveLoginMethod(string method){
		PlayerPrefs.SetString (KEY_LOGIN_METHOD, method);
	}

	public static string getLoginMEthod(){
		return PlayerPrefs.GetString (KEY_LOGIN_METHOD, "");
	}

	public static string getSavedUserName(){
		return PlayerPrefs.GetString (KEY_USER_NAME, "");
	}

	public static string getSavedPassword(){
		return PlayerPrefs.GetString (KEY_PASSWORD, "");
	}

	public static void setShowWebView(int isShow) { 
		PlayerPrefs.SetInt (KEY_IS_SHOW_WEBVIEW, isShow);
	}

	public static int isShowWebView(){
		return PlayerPrefs.GetInt (KEY_IS_SHOW_WEBVIEW, 1);
	}

	public static void setShowPrivacy(int isShow) { 
		PlayerPrefs.SetInt (KEY_IS_SHOW_PRIVACY, isShow);
	}

	public static int isShowPrivacy(){
		return PlayerPrefs.GetInt (KEY_IS_SHOW_PRIVACY, 1);
	}
}
