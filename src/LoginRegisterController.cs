/*
 * Holds only a static guest flag, false by default.
 */
using UnityEngine;

public class LoginRegisterController : MonoBehaviour {

	public static bool isGuest = false;
}
