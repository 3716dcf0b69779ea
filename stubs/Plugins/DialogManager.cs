// Stands in for the native dialog plug-in. A dialog is printed ("[Dialog] title: message [OK]"
// for a submit dialog, "[Dialog] message [YES/NO]" for a select dialog, with the labels of
// SetLabel) and its callback is kept until the player answers with a message to the object
// "DialogManager":
//   OnSubmit - presses the submit dialog's button: the callback gets true;
//   OnYes    - presses the select dialog's yes button: true;
//   OnNo     - presses the select dialog's no button: false.
// Only one dialog is open at a time: a new one replaces the pending callback. The callback is
// cleared before it runs, so it may open the next dialog.
using System;
using UnityEngine;

public class DialogManager : MonoBehaviour {
	public static DialogManager instance = null;

	private string yesLabel = "YES";
	private string noLabel = "NO";
	private string closeLabel = "OK";
	private Action<bool> pending;

	void Awake() {
		if (instance == null) {
			instance = this;
			gameObject.name = "DialogManager";
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	public void SetLabel(string yes, string no, string close) {
		yesLabel = yes;
		noLabel = no;
		closeLabel = close;
	}

	public void ShowSubmitDialog(string title, string msg, Action<bool> callback) {
		pending = callback;
		Host.Print("[Dialog] " + title + ": " + msg + " [" + closeLabel + "]");
	}

	public void ShowSubmitDialog(string msg, Action<bool> callback) {
		pending = callback;
		Host.Print("[Dialog] " + msg + " [" + closeLabel + "]");
	}

	public void ShowSelectDialog(string msg, Action<bool> callback) {
		pending = callback;
		Host.Print("[Dialog] " + msg + " [" + yesLabel + "/" + noLabel + "]");
	}

	public void OnSubmit() {
		Answer(true);
	}

	public void OnYes() {
		Answer(true);
	}

	public void OnNo() {
		Answer(false);
	}

	private void Answer(bool result) {
		Action<bool> callback = pending;
		pending = null;
		if (callback == null) {
			Debug.Log("DialogManager: no dialog is open");
			return;
		}
		callback(result);
	}
}
