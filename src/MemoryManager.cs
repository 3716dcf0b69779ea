/*
 * Keeps one persistent object named MemoryManager; its DidReceiveMemoryWarning logs the message,
 * forces a garbage collection and unloads unused assets.
 */
using UnityEngine;

public class MemoryManager : MonoBehaviour {

	public static MemoryManager instance = null;
	
	public void Start () {
		if(instance){
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
		this.gameObject.name = "MemoryManager";
	}

	public void DidReceiveMemoryWarning(string message){
		Debug.Log(""+message);
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

}
