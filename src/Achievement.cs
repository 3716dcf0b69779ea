/*
 * Waits until the data manager reports everything loaded, then shows an icon and a button for each
 * achievement whose stored value is nonzero. Each pair sits under its own container object in a
 * four-column grid. Update recounts the nonzero entries every frame and calls PutOn to rebuild the
 * grid only when that count changes. PutOn groups the entries by the type column of the
 * achievement table and opens a new block of rows whenever the type changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Achievement : MonoBehaviour {
	DataManager DM;
	CommonSetting CS;
	bool isUpdate;
	public GameObject button;
	public GameObject icon;
	GameObject[] folder;
	public int achieved;
	int oldPutCnt;
	int oldType;
	void Start () {
		DM = DataManager.Instance;
		CS = GetComponent<CommonSetting>();
		StartCoroutine("Init");
	}

	IEnumerator Init () {
		while(!DM.isLoadedAll){
			yield return new WaitForSeconds (0.1f);
		}
		int cnt = 0;
		foreach(KeyValuePair<string,int>pair in DM.achievement){
			if(pair.Value==0){
				continue;
			}
			cnt++;
		}
		isUpdate = true;
		achieved = cnt;
		folder = new GameObject[DM.achievement.Count];
		PutOn ();
	}

	void Update () {
		if(isUpdate==false){
			return;
		}
		int cnt = 0;
		foreach(KeyValuePair<string,int>pair in DM.achievement){
			if(pair.Value==0){
				continue;
			}
			cnt++;
		}
		if(achieved != cnt){
			achieved = cnt;
			PutOn ();
		}
	}

	void PutOn () {
		float x = 30f;
		float y = CS.y;
		float z = -10f;
		int xMax = 4;
		float xSpace = 110f;
		float ySpace = 110f;
		int cnt = 0;
		int dataCnt = -1;
		oldType = 0;
		int thisType = 0;
		int countType = 0;
		foreach(KeyValuePair<string,int>pair in DM.achievement){
			dataCnt++;
			if(pair.Value==0){
				continue;
			}
			// A container left at this index by the previous layout is destroyed before it is
			// replaced, so a rebuild does not stack duplicates on reused slots.
			if(oldPutCnt > cnt){
				Destroy(folder[cnt]);
			}
			folder[cnt] = new GameObject();
			folder[cnt].transform.parent = this.gameObject.transform;
			folder[cnt].name = pair.Key;

			thisType = int.Parse(DM.tableAchievement[pair.Key][3]);
			if(thisType!=oldType&&thisType!=0){
				oldType = thisType;
				// Moves down past the rows the previous group used, plus one: with xMax 4 and
				// countType 5, (4/4)*110+110 adds 220. On the first typed entry countType is 0 and
				// (-1)/4 truncates to 0, so that block starts one row below CS.y.
				y+=((countType-1)/xMax)*ySpace+ySpace;
				countType=1;
			}else{
				countType++;
			}
			GameObject imageButton = Instantiate (icon);
			imageButton.transform.parent = folder[cnt].transform;
			imageButton.name = pair.Key;
			// Column is (countType-1)%4 and row is (countType-1)/4. For countType 6 that gives
			// column 1, row 1 and x 140, plus the 45 offset, with the icon drawn one unit nearer
			// than its button.
			imageButton.GetComponent<CommonSetting>().x = x + xSpace * ((countType-1)%xMax)+45;
			imageButton.GetComponent<CommonSetting>().y = y + ySpace * ((countType-1)/xMax)+45;
			imageButton.GetComponent<CommonSetting>().z = z-1;
			string path = "PurchaseScene/TuneUpItem/TuneUpItem/"+imageButton.name+".png";
			if(thisType==0){
				path = "ProdScene/EnemyManager/" + imageButton.name + ".png";
			}
			SpriteSetting ss = imageButton.GetComponent<SpriteSetting>();
			ss.isDynamicSprite = true;
			ss.path = path;
			imageButton.SetActive(true);

			GameObject button2 = Instantiate (button);
			button2.transform.parent = folder[cnt].transform;
			button2.name = "AchieveButton";
			button2.GetComponent<CommonSetting>().x = x + xSpace * ((countType-1)%xMax);
			button2.GetComponent<CommonSetting>().y = y + ySpace * ((countType-1)/xMax);
			button2.GetComponent<CommonSetting>().z = z;
			button2.GetComponent<AchievementButton>().Icon = imageButton;
			button2.SetActive(true);
			cnt++;
		}
		oldPutCnt = cnt;
	}

}
