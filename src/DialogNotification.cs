/*
 * Shows a message by activating its own object and setting the label.
 */
using UnityEngine;

public class DialogNotification : MonoBehaviour {

	public UILabel lblMessage;

	public void show(string message){
		gameObject.SetActive (true);
		lblMessage.text = message;
	}
}
