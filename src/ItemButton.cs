/*
 * Drives one item in the tune-up grid, identified by its parent object's name, which keys every
 * DataManager table and dictionary it reads. After DM.Inited finishes it loads the item row and
 * starts the per-frame status checks. Status 0 is unlocked, 1 buyable, 2 locked, and 3 or 4
 * closed. Update promotes these by item type and writes each change back to DM.itemStatus. A touch
 * opens a popup for the item, and OnBuy charges the cost, applies the effect for its type and has
 * the grandparent TuneUpItem lay the grid out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemButton : MonoBehaviour {
	DataManager DM;
	SpriteRenderer IconSR;
	SpriteRenderer sr;
	SoundManager SM;
	string key;
	public bool isUpdate;
	public string title;
	public string explain;
	public string iconPath;
	public decimal costInit;
	public int type;
	public int status;
	public int num;
	public GameObject Icon;
	public GameObject Lock;
	public GameObject Close;
	public GameObject Annotation;
	/// <summary>
	/// Static, so the interstitial counter in OnBuy counts purchases across all item buttons.
	/// </summary>
	public static int total_cnt = 0;
	GameObject obj; 

	void Start () {
		key = this.transform.parent.gameObject.name;
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
		sr = GetComponent<SpriteRenderer>();
		IconSR = Icon.GetComponent<SpriteRenderer>();
		isUpdate = false;
		StartCoroutine("Init");
	}

	IEnumerator Init () {
		yield return StartCoroutine(DM.Inited());
		LoadData();
		isUpdate = true;
	}

	void Update () {
		if(isUpdate==false){
			return;
		}
		
		if(type==1){
			if(status==3&&DM.TableItemAt(key)[8] != string.Empty){
				// The prerequisite named in column 8 counts as met when its table default status
				// in column 2 is 0, or when its stored status is 0.
				if(int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2])==0||DM.itemStatus[DM.TableItemAt(key)[8]]==0){
					status=2;
					DM.itemStatus[key]=status;
					ChangeColor();
				}
			}
			// A locked touch upgrade opens once the tap total reaches the threshold in column 7.
			if(status==2&&DM.touch>=decimal.Parse(DM.TableItemAt(key)[7])){
				status=1;
				DM.itemStatus[key]=1;
				ChangeColor();
			}
		}
		if(type==2||type==6){
			if(status==2&&DM.TableItemAt(key)[8] != string.Empty){
				if(int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2])==0||DM.itemStatus[DM.TableItemAt(key)[8]]==0){
					status=1;
					DM.itemStatus[key]=status;
					ChangeColor();
					// Flags the newly buyable item, so Update shows its annotation until the popup
					// is opened.
					DM.itemAnnotation[key]="true";
					Global.isAnnotation=true;
				}
			}
		}
		if(type==3){

			// The key minus its last three characters names the production entry this upgrade
			// belongs to. For AutoProd0UP1 that is AutoProd0, whose count must reach the value in
			// column 7.
			if(status==2&&DM.autoprodNum[key.Substring(0,key.Length-3)]>=int.Parse(DM.TableItemAt(key)[7])){
				if(DM.TableItemAt(key)[8] != string.Empty){
					if(int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2])==0||DM.itemStatus[DM.TableItemAt(key)[8]]==0){
						status=1;
						DM.itemStatus[key]=status;
						ChangeColor();
					}
				}else{
					status=1;
					DM.itemStatus[key]=status;
					ChangeColor();
				}
			}
			
			// Status 4 reads the count under the full key, while the status 3 check below reads
			// the trimmed base key.
			if(status==4&&DM.autoprodNum[key]>0){
				status=0;
				DM.itemStatus[key]=status;
				ChangeColor();
			}
			if(status==3&&DM.autoprodNum[key.Substring(0,key.Length-3)]>0){
				status=2;
				DM.itemStatus[key]=status;
				ChangeColor();
			}
		}

		if(status==2){
			Lock.SetActive(true);
			Close.SetActive(false);
		}else if(status==3||status==4){
			Lock.SetActive(false);
			Close.SetActive(true);
		}else{
			Lock.SetActive(false);
			Close.SetActive(false);
		}
		if(DM.itemAnnotation[key]=="true"){
			this.Annotation.SetActive(true);
		}else{
			this.Annotation.SetActive(false);
		}
	}

	void LoadData () {
		title = DM.TableItemAt(key)[5];
		explain = DM.TableItemAt(key)[6];
		costInit = decimal.Parse(DM.TableItemAt(key)[3]);
		type = int.Parse(DM.TableItemAt(key)[1]);
		// A stored status of -1 means no saved value, so the table default in column 2 is used.
		status = DM.itemStatus[key]==-1?int.Parse(DM.TableItemAt(key)[2]):DM.itemStatus[key];
		iconPath = Icon.GetComponent<SpriteSetting>().path;
		ChangeColor();
		num = DM.itemNum[key];
	}

	void OnTouch () {
		// The press tint is reset first, so it clears even when one of the guards below returns
		// early.
		OnLongTouchEnd ();
		if(isUpdate==false){
			return;
		}
		// Tutorial gate: nothing opens before explanation step 15, and between steps 15 and 16
		// only AutoProd0UP1 responds.
		if(ExplainManager.Instance.isExplained[15]==false){
			return;
		}
		if(ExplainManager.Instance.isExplained[15]==true&&ExplainManager.Instance.isExplained[16]==false){
			if(key!="AutoProd0UP1"){
				return;
			}
		}
		if(status==3||status==4){
			return;
		}
		LoadData();
		// The popup fields are title, body, an empty third field and an action tag: false for
		// locked items, buy for buyable ones and open for unlocked ones.
		string[] mes = new string[4];
		switch(type){
		case 1://touch upgrade
			if(status==2){
				mes[0] = "?????";
				mes[1] = "必要コスト:"+costInit.ToString("N0")+"\nボタンを"+ DM.TableItemAt(key)[7] + "回タップで\nアンロック";
				mes[2] = string.Empty;
				mes[3] = "false";
			}else{
				mes[0] = title;
				mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n"+explain;
				mes[2] = string.Empty;
				mes[3] = "buy";
			}
			break;
		case 2://weapon limit upgrade
			if(status==2){
				mes[0] = "?????";
				mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n" + DM.TableItemAt(DM.TableItemAt(key)[8])[5] + "購入でアンロック";
				mes[2] = string.Empty;
				mes[3] = "false";
			}else{
				mes[0] = title;
				mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n"+explain;
				mes[2] = string.Empty;
				mes[3] = "buy";
			}
			break;
		case 3://parent auto upgrade
			if(ExplainManager.Instance.isExplained[15]==true&&ExplainManager.Instance.isExplained[16]==false){//小教授マナ強化
				ExplainManager.Instance.Explain(16);
			}

			if(status==2){
				mes[0] = "?????";
				mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n" + DM.TableItemAt(key)[9] + DM.TableItemAt(key)[7] + "個でアンロック";
				mes[2] = string.Empty;
				mes[3] = "false";
			}else{
				mes[0] = title;
				mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n"+explain;
				mes[2] = string.Empty;
				mes[3] = "buy";
			}
			break;
		case 4://weapon auto upgrade
			mes[0] = title;
			mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n"+"所持数:"+num.ToString("G")+"\n"+explain;
			mes[2] = string.Empty;
			mes[3] = "buy";
			break;
		case 5://sword upgrade
			mes[0] = title;
			mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n"+explain;
			mes[2] = string.Empty;
			mes[3] = "buy";
			break;
		case 6://Story
			mes[0] = title;
			mes[1] = "必要コスト:"+costInit.ToString("N0")+"\n"+explain;
			mes[2] = string.Empty;
			mes[3] = "buy";
			break;
		}
		if(status==0){
			// An unlocked item with zero cost, other than types 1 and 6, takes its name, cost and
			// description from the production table under the same key.
			if (costInit == 0 && type != 1 && type != 6)
			{
				mes[0] = DM.TableProdAt(key)[1].Split('|')[0];
				costInit = decimal.Parse(DM.TableProdAt(key)[3]);
				mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n解放済み\n" + DM.TableProdAt(key)[2];
			}else
			{
				mes[0] = title;
				mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n解放済み";
			}
			mes[2] = string.Empty;
			mes[3] = "open";
		}
		PopupInit.Instance.OnPopupUpdate(mes,iconPath,this.gameObject,status);

		//Annotationを消す
		if(DM.itemAnnotation[key]=="true"){
			Annotation.SetActive(false);
			DM.itemAnnotation[key]="false";
			Global.isAnnotation=false;
		}
	}

	void ChangeColor(){
		if(status==1||status==2||status==3||status==4){
			IconSR.color = new Color(0,0,0,1);
		}else{
			IconSR.color = new Color(1,1,1,1);
		}

	}

	void OnLongTouch () {
		sr.color = new Color(0.5f,0.5f,0.5f,1);
	}

	void OnLongTouchEnd () {
		sr.color = new Color(1,1,1,1);
	}

	void OnBuy () {
		if(isUpdate==false){
			return;
		}
		if(status==0){
			PopupInit.Instance.OnClose(false);
			return;
		}
		if(DM.Prod<costInit){
			PopupInit.Instance.OnShake();
			return;
		}

		total_cnt++;
		int interstitialNum=0;
		int.TryParse(VelriNex.Server.GetBind("item_interstitial_cnt",0),out interstitialNum);
		// The interstitial shows on every Nth purchase, with N from the server binding; N 5 fires
		// on purchases 5, 10 and so on. A binding of 0, or one that fails to parse, leaves N at 0
		// and turns it off.
		if(interstitialNum!=0 && total_cnt%interstitialNum==0){
			AdManager.ins.ShowInterstitial("item_inter",null);
		}
		
		DM.SetSubProd(costInit,false);
		// Only an achievement still at 0 is marked earned; a key with no achievement entry is just
		// logged.
		if(DM.achievement.ContainsKey(key)){
			if(DM.achievement[key]==0){
				DM.achievement[key]=1;
			}
		}else{
			Debug.Log("このアイテムに対応するAchievementはないよ");
		}
		switch(type){
		case 1://touch upgrade
			DM.itemStatus[key]=0;
			DM.itemNum[key]=1;
			DM.TouchprodName = key;
			DM.touchLevel+=1;
			PopupInit.Instance.OnClose(false);
			break;
		case 2://WeaponLimitUP
			DM.itemStatus[key]=0;
			DM.itemNum[key]=1;
			DM.weaponLimit[key.Substring(0,key.Length-3)] = int.Parse(DM.TableItemAt(key)[4]);
			PopupInit.Instance.OnClose(false);
			break;
		case 3://親工房up
			DM.itemStatus[key]=0;
			DM.itemNum[key]=1;
			DM.autoprodStatus[key.Substring(0,key.Length-3)]-=1;
			// Dividing the column 4 speed by the current speed makes the following multiply set
			// the speed to the table value. Column 4 of 2.5 over a speed of 1.0 gives a rate of
			// 2.5 and a new speed of 2.5.
			decimal upgradeRate = decimal.Parse(DM.TableItemAt(key)[4])/DM.autoprodSpeed[key.Substring(0,key.Length-3)];
			DM.autoprodSpeed[key.Substring(0,key.Length-3)]*=upgradeRate;
			DM.ResetSpeed();
			if(ExplainManager.Instance.isExplained[16]==true&&ExplainManager.Instance.isExplained[17]==false){//小教授マナ強化
				PopupInit.Instance.OnClose(false);
				ExplainManager.Instance.Explain(17);
			}

			break;
		case 4://weapon auto upgrade(itemNum [n]  n=0 ~ 8)
			// Each type 4 purchase adds one to the owned count and leaves the status unchanged,
			// and the popup is rebuilt to show the new count.
			DM.itemNum[key] += 1;
			LoadData ();
			string[] mes2 = new string[4];
			mes2[0] = title;
			mes2[1] = "必要コスト:"+costInit.ToString("N0")+"\n"+"所持数:"+num.ToString("G")+"\n"+explain;
			mes2[2] = string.Empty;
			mes2[3] = "buy";
			PopupInit.Instance.OnPopupUpdate(mes2,iconPath,this.gameObject,0);
			break;
		case 5://剣攻撃力UP
			// Type 5 leaves the status unchanged, so the item can be bought again and again.
			DM.SetAddEnergy(float.Parse(DM.TableItemAt(key)[4]));
			break;
		case 6://Story
			DM.itemStatus[key]=0;
			PopupInit.Instance.OnClose(false);
			StoryManager.Instance.ChangeStoryScene(int.Parse(DM.TableItemAt(key)[9]));
			break;         
		}
		LoadData ();
		SM.PlaySE (1);
		// The TuneUpItem that owns the grid is two levels above this object. Laying the grid out
		// again refreshes every button after the purchase.
		transform.parent.transform.parent.GetComponent<TuneUpItem>().PutItemButton();
		// Type 4 keeps its popup, refreshed above.
		if(type!=4)
			PopupInit.Instance.OnClose(false);
	}
}
