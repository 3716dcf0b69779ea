/*
 * Turns a sprite or UI object into a button whose tap sends a configured method name and parameter
 * to IRecieverMessage handlers on an object found by name. Start picks the mode: with a
 * BoxCollider2D, the Button is disabled and mouse callbacks plus Update tint the SpriteRenderer;
 * otherwise Start checks that a Button has persistent click targets. Setting interactable to false
 * stops both the tints and the dispatch.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UtilButton : MonoBehaviour {

	private bool isEnableBC2D = false;
	private Color normalColor = new Color(1f, 1f, 1f, 1f);
	private Color highlightedColor = new Color(0.9f, 0.9f, 0.9f, 1f);
	private Color pressedColor = new Color(0.8f, 0.8f, 0.8f, 1f);
	private Color disabledColor = new Color(0.7f, 0.7f, 0.7f, 0.5f);

	private SpriteRenderer sr = null;

	[Header("ForSendMessage")]
	[SerializeField]
	public string findObjectName = string.Empty;
	[SerializeField]
	public string sendMethod = string.Empty;
	[SerializeField] [Multiline(5)]
	public string param = string.Empty;

	public bool interactable = true;

	/// <summary>
	/// True when the pointer entered already holding button 0, so a press begun elsewhere gets no
	/// highlight or pressed tint.
	/// </summary>
	private bool isOutTap = false;

	// Use this for initialization
	private void Start() {
			
		BoxCollider2D bc2d = this.GetComponent<BoxCollider2D> ();
		Button button = this.GetComponent<Button> ();

		if (bc2d != null) {
			isEnableBC2D = true;
			if (button != null)
				button.enabled = false;
			sr = this.GetComponent<SpriteRenderer> ();
		} else {
			if (bc2d == null && button == null) {
				Debug.LogError ("Attach BoxCollider2D or Button Component");
				return;
			} else if (button.onClick.GetPersistentEventCount () == 0) {
				Debug.LogError ("Not Found Click Handler:" + this.gameObject.name);
				return;
			} else {
				for (int i = 0; i < button.onClick.GetPersistentEventCount (); i++) {
					if (button.onClick.GetPersistentTarget (i) == null) {
						Debug.LogError ("Not Set Click Handler Target:" + this.gameObject.name);
						return;
					}
				}
			}
		}
	}

	// Update is called once per frame
	private void Update() {
		if (sr != null) {
			if (interactable) {
				// While button 0 is held, Update keeps the pressed tint set by OnMouseOver;
				// otherwise it resets to normal each frame, and OnMouseOver reapplies the
				// highlight while hovered.
				if (Input.GetMouseButton (0)) {
					return;
				}
				sr.color = normalColor;
			} else {
				sr.color = disabledColor;
			}
		}
	}

	private void OnMouseEnter() {
		if (!isEnableBC2D)
			return;

		if (!interactable)
			return;

		if (Input.GetMouseButton (0)) {
			isOutTap = true;
		} else {
			isOutTap = false;
		}
	}

	private void OnMouseOver() {
		if (!isEnableBC2D)
			return;

		if (!interactable)
			return;

		//외부에서 새로 터치한 상태
		if (isOutTap)
			return;

		bool isDonwn = Input.GetMouseButtonDown (0);
		bool isHeld = Input.GetMouseButton (0);
		if (!isDonwn && !isHeld) {
			if (sr != null)
				sr.color = highlightedColor;
		} else if (isDonwn) {
			Debug.Log ("OnTapForSendMessage");

		} else {
			if (sr != null)
				sr.color = pressedColor;
		}
	}

	public void OnTouch() {
		OnTapForSendMessage();
	}

	/// <summary>
	/// 버튼의 메시지 리스너를 통해 메시지 전달
	/// </summary>
	public void OnTapForSendMessage() {
		if (!interactable)
			return;
		// GameObject.Find searches only active objects by name; every IRecieverMessage component
		// on the found object receives sendMethod, this GameObject as sender, and param.
		ExecuteEvents.Execute<IRecieverMessage>(GameObject.Find(findObjectName), null, (recieveTarget, y) => recieveTarget.OnRecieve(sendMethod, gameObject, param));
	}
}
