using UnityEngine;

/// <summary>
/// Places its object from pixel x and y of the 480x800 base screen (top-left origin) and z, as
/// TouchProd does, every frame.
/// </summary>
public class CommonSetting : MonoBehaviour {
	public float x;
	public float y;
	public float z;

	void Update(){
		this.transform.position = new Vector3(Global.BaseTopLeftX + x / Global.PixelToUnits, Global.BaseTopLeftY - y / Global.PixelToUnits, z);
	}
}
