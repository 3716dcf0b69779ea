/*
 * Singleton that drives character growth. After waiting for the data and the stage object, it
 * lists the character status table by key. Each frame it raises the level when Speed reaches the
 * current row's threshold, swaps the stage sprite when the row's image number changes, and spawns
 * sprites on a timer. Update does nothing until Init sets isUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using VelriNex;

public class StatusObject : SMonoBehaviour<StatusObject>
{
	DataManager DM;
	ServerManager SM;
	SoundManager Sm;
	public bool isUpdate;
	public List<string> key;
	public GameObject Stage;	//現在のStage
	SpriteSetting stageSS;	//Stageする画像設定用
	public string path;
	float timer;	//生成用IntervalTimer
	
	/// <summary>
	/// Counts the autoprodStatus entries at zero or below; spawn variants are drawn from 0 up to
	/// this count minus one.
	/// </summary>
	public int openProd;	//オート生成可能な数
	int oldNum;
	
	// Use this for initialization
	void Start ()
	{
		DM = DataManager.Instance;
		SM = ServerManager.Instance;
		Sm = SoundManager.Instance;
		StartCoroutine(Init());
	}
	
	IEnumerator Init()
	{
		//DataManagerの初期化を待つ
		while(!DM.isLoadedAll)
		{
			yield return new WaitForSeconds(0.1f);
		}
		while(GameObject.Find("Stage/Stage") == null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		//Obj
		Stage 					= GameObject.Find("Stage/Stage");
		stageSS 				= Stage.GetComponent<SpriteSetting>();
		//表示初期化
		key 					= new List<string>();
		// Keys keep the table's enumeration order, so charaLevel picks a row by its position.
		foreach(KeyValuePair<string, string[]> data in DM.tableCharaStatus)
		{
			key.Add(data.Key);
		}
		gameObject.name 		= key[DM.charaLevel];
		foreach(KeyValuePair<string, int> data in DM.autoprodStatus)
		{
			if(data.Value <= 0)
			{
				openProd++;
			}
		}
		oldNum 					= int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6]);
		// Column 6 of a row is the stage image number; a value of 3 loads
		// ProdScene/Stage/Stage3.png.
		stageSS.SetSprite("ProdScene/Stage/Stage"+oldNum+".png",
							true,
							false);
		
		
		
		isUpdate = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!isUpdate)
		{
			return;
		}
		if(!DM.isLoadedAll)
		{
			return;
		}
		
		timer += Time.deltaTime;
		
		decimal NextLV = decimal.Parse(DM.tableCharaStatus[key[DM.charaLevel]][3]);
		// Column 4 is a rate per second: a value of 2 gives a 0.5 s interval between spawns.
		float Interval = 1.0f / float.Parse(DM.tableCharaStatus[key[DM.charaLevel]][4]);
		
		//Speedによって成長
		if(DM.Speed >= NextLV)
		{
			// The level rises at most one step per frame; at the last row the threshold check
			// keeps passing but only renames the object.
			if(DM.charaLevel < DM.tableCharaStatus.Count-1)
			{
				
				DM.charaLevel++;
				
				Debug.Log(string.Format("CHARA LV CAReward/lv={0}/{1}", 
					Server.GetBind("careward_key_chara", 0), 
					("Stage" + DM.charaLevel)));
				// Both notify calls fire only when the new level's "Stage" name equals the bound
				// server key.
				if("Stage" + DM.charaLevel == Server.GetBind("careward_key_chara", 0))
				{
					AD_IGAWorks.instance.FirstTimeExperience("NotifyPid");
				}
				
				Debug.Log(string.Format("CHARA LV TAPJOY/lv={0}/{1}",
					Server.GetBind("tapjoy_chara_cpe", 0),
					("Stage" + DM.charaLevel)));
				if("Stage" + DM.charaLevel == Server.GetBind("tapjoy_chara_cpe", 0))
				{
					TapjoyLib.instance.NotifyPid(Server.GetBind("tapjoy_chara_cpe_id", 0));
				}
				
			}
			gameObject.name = key[DM.charaLevel];
			//表示変更
			if(oldNum != int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6]))
			{
				stageSS.SetSprite("ProdScene/Stage/Stage"+int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6])+".png",
									true,
									false);
				
				Sm.PlaySE(6);
				oldNum = int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6]);
			}
		}
		
		//オート生成
		if((timer > Interval) && (DM.autoprodNum["AutoProd0"] > 0))
		{
			// Column 5 gives the number spawned per interval, and the timer resets only when a
			// spawn runs.
			AutoProd(int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][5]));
			timer = 0.0f;
		}
	}
	
	public void AutoProd(int loop)
	{
		for(int i = 0; i < loop; ++i)
		{
			int r = UnityEngine.Random.Range(0, openProd);
			GameObject kobito = Instantiate(Resources.Load("ProdScene/TouchProd/kobito")) as GameObject;
			kobito.name = Resources.Load("ProdScene/TouchProd/kobito").name + r;
			kobito.transform.parent = GameObject.Find("ProdScene/TouchProd").transform;
			kobito.SetActive(true);
		}
	}
}
