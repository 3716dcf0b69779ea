/*
 * Copies sortinglayer into the MeshRenderer's sorting order whenever the value is validated in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour
{
	[SerializeField]
	public int sortinglayer = 0;

	void OnValidate()
	{
		GetComponent<MeshRenderer>().sortingOrder = sortinglayer;
	}
}
