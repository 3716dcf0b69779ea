/*
 * Lays out one ItemButton for each item table entry except touchProd0, in a four-column grid that
 * starts at x 30, y 535 with 110-unit spacing. Instances are cached by key. Later calls, such as
 * the one ItemButton makes after a purchase, reuse them and only reposition and re-skin their
 * children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TuneUpItem : MonoBehaviour {
	DataManager DM;
	ServerManager SM;
	public GameObject ItemButton;
	Dictionary<string, GameObject> obj;

	void Start () {
		DM = DataManager.Instance;
		SM = ServerManager.Instance;
		obj=new Dictionary<string, GameObject>();
		StartCoroutine("Init");
	}

	IEnumerator Init () {
		yield return StartCoroutine(DM.Inited());
		PutItemButton();
	}

	public void PutItemButton () {
		float x = 30f;
		float y = 535f;
		float xSpace = 110f;  //y = 110 x = 110がちょうどいい
		float ySpace = 110f;
		float z = -10f;
		int xMax = 4;
		int cnt = 0;
		foreach(KeyValuePair<string, string[]> pair in DM.tableItem) {
			if(pair.Key == "touchProd0"){
				continue;
			}
			int status = DM.itemStatus[pair.Key];

			if (obj.ContainsKey(pair.Key) == false)
			{
				if(status == -1)
				{
					status = int.Parse(DM.TableItemAt(pair.Key)[2]);
				}
				// The instance is named after the key because ItemButton reads its parent's name
				// as the item key.
				obj.Add(pair.Key,Instantiate(ItemButton));
				obj[pair.Key].SetActive(true);
				obj[pair.Key].transform.parent = transform;
				obj[pair.Key].name = pair.Key;
			}
				foreach(Transform child in obj[pair.Key].transform)	{
					GameObject o = child.gameObject;
					if(o.name == "BG") {
						// Slot index cnt gives column cnt%4 and row cnt/4; cnt 5 puts the
						// background at x 140, y 645.
						o.GetComponent<CommonSetting>().x = x + xSpace * (cnt%xMax);
						o.GetComponent<CommonSetting>().y = y + ySpace * (cnt/xMax);
						o.GetComponent<CommonSetting>().z = z;
					} else if (o.name == "Icon") {
						// Icon, Lock and Close sit 45 units into the slot and in front of the
						// background, with the overlays one unit nearer than the icon.
						o.GetComponent<CommonSetting>().x = x + xSpace * (cnt%xMax)+45;
						o.GetComponent<CommonSetting>().y = y + ySpace * (cnt/xMax)+45;
						o.GetComponent<CommonSetting>().z = z-1;
					string path = "PurchaseScene/TuneUpItem/TuneUpItem/"+pair.Key+".png";
					SpriteSetting ss = o.GetComponent<SpriteSetting>();
					ss.isDynamicSprite = true;
					ss.path = path;
					} else if (o.name == "Lock") {
						o.GetComponent<CommonSetting>().x = x + xSpace * (cnt%xMax)+45;
						o.GetComponent<CommonSetting>().y = y + ySpace * (cnt/xMax)+45;
						o.GetComponent<CommonSetting>().z = z-2;
					}else if (o.name == "Close") {
						o.GetComponent<CommonSetting>().x = x + xSpace * (cnt%xMax)+45;
						o.GetComponent<CommonSetting>().y = y + ySpace * (cnt/xMax)+45;
						o.GetComponent<CommonSetting>().z = z-2;
					}
				}
				cnt+=1;
		}
	}
}
