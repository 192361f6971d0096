// Stand-ins for Facebook's and Google's sign-in services, which can't be had here: signing out is only logged.
namespace Facebook.Unity {
	public static class FB { public static void LogOut () { UnityEngine.Debug.Log ("Facebook: logged out"); } }
}

namespace Google {
	public class GoogleSignIn {
		public static GoogleSignIn DefaultInstance = new GoogleSignIn ();
		public void SignOut () { UnityEngine.Debug.Log ("Google: signed out"); }
	}
}
