/*
 * Runs one weapon purchase button keyed by its parent's name, and shows the owned count and the
 * limit every frame once DM.Inited finishes. Touching it opens a buy popup. OnBuy checks the limit
 * and funds, charges the current price, writes the new count back and refreshes the popup. The
 * static isFirstBuy holds back the other weapon buttons and the share and review buttons until it
 * is set.
 */
using UnityEngine;
using System.Collections;

public class WeaponButton : MonoBehaviour {
	DataManager DM;
	SoundManager SM;
	ExplainManager EM;
	SpriteRenderer SR;
	public string key;
	public string title;
	public string explain;
	public GameObject weapon;
	public GameObject[] weaponText;
	string iconPath;
	public decimal costInit;
	public decimal costUP;
	public int weaponStatus;
	public int weaponNum;
	public int weaponLimit;
	bool isUpdate;
	/// <summary>
	/// Set in Init when explanation step 10 or 11 is already done, or after the first purchase of
	/// WeaponAA.
	/// </summary>
	public static bool isFirstBuy=false;
	decimal cost;
	string[] mes;
	TextMesh[] TM;
	GameObject obj;
	 
	
	void Start () {
		key = transform.parent.gameObject.name;
		DM = DataManager.Instance;
		EM = ExplainManager.Instance;
		SM = SoundManager.Instance;
		SR = GetComponent<SpriteRenderer>();
		StartCoroutine("Init");
		mes = new string[2];
		TM = new TextMesh[]{
			weaponText[0].GetComponent<TextMesh>(),
			weaponText[1].GetComponent<TextMesh>() };
	}


	void Update () {
		if(isUpdate==false){
			return;
		}

		mes[0] = "×"+ DM.weaponNum[key].ToString("G") + "\n";
		// A stored limit of 0 means the table default in column 5 is shown instead.
		mes[1] = "最大:"+((DM.weaponLimit[key]==0)?int.Parse(DM.TableWeaponAt(key)[5]):DM.weaponLimit[key]).ToString("G")+"個\n";
		TM[0].text = mes[0];
		TM[1].text = mes[1];
	}

	IEnumerator Init () {
		yield return StartCoroutine(DM.Inited());
			iconPath = weapon.GetComponent<SpriteSetting>().path;	
			LoadData();
			isUpdate = true;
		if(EM.isExplained[10]==true||EM.isExplained[11]==true){
			isFirstBuy=true;
		}
	}

	void LoadData () {
		title = DM.TableWeaponAt(key)[1];
		explain = DM.TableWeaponAt(key)[2];
		costInit = decimal.Parse(DM.TableWeaponAt(key)[3]);
		costUP = decimal.Parse(DM.TableWeaponAt(key)[4]);
		weaponStatus = DM.weaponStatus[key];
		weaponNum = DM.weaponNum[key];
		weaponLimit = (DM.weaponLimit[key]==0)?int.Parse(DM.TableWeaponAt(key)[5]):DM.weaponLimit[key];
		// The price grows geometrically with the owned count: costInit 100, costUP 1.15 and 2
		// owned give 100*1.3225 = 132.25. The power is taken in float and converted back to
		// decimal.
		cost = costInit * (decimal)Mathf.Pow((float)costUP,weaponNum);
	}

	void SaveData(){
		DM.weaponStatus[key] = weaponStatus;
		DM.weaponNum[key] = weaponNum;
		DM.weaponLimit[key] = weaponLimit;
	}

	void OnLongTouch () {
		SR.color = new Color(0.5f,0.5f,0.5f,1);
	}

	void OnLongTouchEnd () {
		SR.color = new Color(1,1,1,1);
	}

	void OnTouch () {
		OnLongTouchEnd ();
		if(isUpdate==false){
			return;
		}
		// Before isFirstBuy is set only WeaponAA responds, and touches are blocked between
		// explanation steps 15 and 17.
		if(isFirstBuy==false&&key!="WeaponAA"){
			return;
		}
		if(EM.isExplained[15]==true&&EM.isExplained[17]==false){
			return;
		}
		LoadData ();
		string last = string.Empty;
		last+="必要コスト:"+cost.ToString("N0")+"\n";
		last+="個数:"+weaponNum.ToString("G")+"\n";
		last+="所持制限:"+weaponLimit.ToString("G")+"\n";
		last+=explain;
		string[] mes = {title,last,string.Empty,"buy"};
		PopupInit.Instance.OnPopupUpdate(mes,iconPath,this.gameObject,0);
		if(key=="WeaponAA"&&isFirstBuy==false){
			EM.Explain(9);
		}
	}

	void OnBuy () {
		if(isUpdate==false){
			return;
		}
		string shake = string.Empty;
		// At the limit the purchase is refused with a popup shake, and nothing is charged.
		if( weaponNum >= weaponLimit){
			Debug.Log("保持制限に引っ掛かっています");
			shake = "制限に引っ掛かっています";
			PopupInit.Instance.OnShake();
			return;
		}else{
			if(DM.Prod >= cost){
				DM.SetSubProd(cost,false);
				weaponNum += 1;
				// SaveData also stores the resolved limit, so a table default read in LoadData is
				// written into DM.weaponLimit.
				SaveData();
			}else if(DM.Prod < cost){
				PopupInit.Instance.OnShake();
				return;
			}
		}
		LoadData ();
		string last = string.Empty;
		last+="必要コスト:"+cost.ToString("N0")+"\n";
		last+="個数:"+weaponNum.ToString("G")+"\n";
		last+="保持制限:"+weaponLimit.ToString("G")+"\n";
		last+=explain;
		string[] mes = {title,last,shake,"buy"};
		SM.PlaySE (1);
		PopupInit.Instance.OnPopupUpdate(mes,iconPath,this.gameObject,0);
		// The first WeaponAA purchase closes the popup, starts explanation step 10 and opens up
		// the other buttons.
		if(key=="WeaponAA"&&isFirstBuy==false){
			PopupInit.Instance.OnClose(false);
			EM.Explain(10);
			isFirstBuy=true;
		}
	}


}
