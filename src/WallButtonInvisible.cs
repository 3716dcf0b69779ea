/*
 * Each frame, shows or hides this object as a button depending on two checks: the server-bound
 * "admode_wall" value must be "1" and ReviewManager.InvisibleWallButton must return true. When
 * both pass, the sprite and image become opaque, the collider and Button are enabled and the
 * children are activated; otherwise the graphics turn transparent and the rest is disabled.
 */
using UnityEngine;
using VelriNex;
using UnityEngine.UI;

public class WallButtonInvisible : MonoBehaviour {
	
	private SpriteRenderer sr = null;
	private BoxCollider2D bc = null;
	private Image uiImage = null;
	private Button btButton = null;

	// Use this for initialization
	void Start () {
		sr = this.GetComponent<SpriteRenderer> ();
		bc = this.GetComponent<BoxCollider2D> ();
		uiImage = this.GetComponent<Image> ();
		btButton = this.GetComponent<Button> ();
	}
	
	// Update is called once per frame
	void Update () {	
		if ((VelriNex.Server.GetBind ("admode_wall", 0) == "1") && (ReviewManager.instance.InvisibleWallButton () == true)) {
			if (sr != null)
				sr.color = new Color (1f, 1f, 1f, 1f);
			if (uiImage != null)
				uiImage.color = new Color (1f, 1f, 1f, 1f);
			if (bc != null)
				bc.enabled = true;
			if (btButton != null)
				btButton.enabled = true;
			foreach (Transform childTransform in this.transform) {
				childTransform.gameObject.SetActive(true);
			}
		} else {
			// Alpha zero hides the graphics but leaves this object active, so Update keeps running
			// and can show them again.
			if (sr != null)
				sr.color = new Color (1f, 1f, 1f, 0f);

			if (uiImage != null)
				uiImage.color = new Color (1f, 1f, 1f, 0f);

			if (bc != null)
				bc.enabled = false;

			if (btButton != null)
				btButton.enabled = false;

			foreach (Transform childTransform in this.transform) {
				childTransform.gameObject.SetActive(false);
			}
		}
	}
}
