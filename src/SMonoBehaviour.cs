/*
 * Gives T a static Instance, found once with FindObjectOfType and then cached.
 */
using UnityEngine;

/// <summary>
/// SMonoBehaviour class.
/// </summary>
public class SMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance = default(T);

	public static T Instance {
		get {
			if(instance == null){
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
