/*
 * Copies one string and one sorting order to this object's TextMesh and MeshRenderer, and to those
 * of each direct child, once at Start.
 */
using UnityEngine;

public class TextOutLine : MonoBehaviour {

	[SerializeField]
	public string text = string.Empty;

	public int m_sortingOrder = 3;

	// Use this for initialization
	private void Start () {
		this.GetComponent<MeshRenderer> ().sortingOrder = m_sortingOrder;
		this.GetComponent<TextMesh> ().text = this.text;

		// Only direct children are visited, not grandchildren; each one needs both a TextMesh and
		// a MeshRenderer.
		foreach (Transform childTransform in this.transform) {
			childTransform.GetComponent<TextMesh> ().text = this.text;
			childTransform.GetComponent<MeshRenderer> ().sortingOrder = m_sortingOrder;
		}
	}
}
