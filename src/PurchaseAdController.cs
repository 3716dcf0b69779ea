/*
 * Destroys its own GameObject on Start, so it never stays in a scene.
 */
using UnityEngine;

public class PurchaseAdController : MonoBehaviour {
	
	void Start () 
	{
		Destroy(gameObject);
	}
}
