/*
 * Decides when to ask the player for a store review or a support mail, using settings from the
 * server. Once ServerManager reports it is initialized, Init reads the thresholds, and for each
 * trigger in useKeyList it reads a '|'-separated list of actions. The CheckPoint methods and
 * Update call Unlock when a trigger fires: launch count, share count, stage, character purchase,
 * tap count or a chip threshold. Unlock opens the review/mail dialog for a 'review' entry and
 * writes unlock_ flags to PlayerPrefs for 'wall' or 'or_wall'. InvisibleWallButton adds up those
 * flags to decide whether a gate opens. Counters and deadlines persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using VelriNex;

public class ReviewManager : MonoBehaviour {
	public static ReviewManager instance = null;

	private ServerManager SM;

	private static Dictionary<string,int> db;
	
	/// <summary>
	/// Trigger names; each one's server value is split on '|', and its entries review, wall or
	/// or_wall choose what Unlock and Lock do.
	/// </summary>
	private string[] useKeyList = new string[]{"use_interval","use_stage","use_chara_buy","use_share","use_virtual_coin_greater_or_equal","use_virtual_coin_less_or_equal","use_tap"};
	private Dictionary<string,string> useDics = new Dictionary<string, string>();
	
	//サーバー
	[SerializeField]
	private int is_review_or_mailto;
	[SerializeField]
	private long nowTime;
	[SerializeField]
	private long dt;//動的
	[SerializeField]
	private int limitStartUpCnt;
	[SerializeField]
	private string review_or_mailto_stage;
	[SerializeField]
	private string review_or_mailto_chara;
	[SerializeField]
	private int limit_lead_review_or_mail_cnt;
	[SerializeField]
	private int is_lead_review_or_mail_start;
	[SerializeField]
	private int is_cnt_app_start;
	[SerializeField]
	private int is_cnt_app_pause;
	[SerializeField]
	private int review_or_mailto_share_cnt;
	[SerializeField]
	private int virtual_coin_greater_or_equal;
	[SerializeField]
	private int virtual_coin_less_or_equal;
	[SerializeField]
	private bool isInit;
	[SerializeField]
	private bool isHeavyUser;
	
	/// <summary>
	/// Edge flags that make each chip threshold call Unlock once when it is crossed and Lock once
	/// when it is crossed back, instead of on every frame.
	/// </summary>
	bool lock_virtual_coin_less_or_equal = false;
	bool lock_virtual_coin_greater_or_equal = false;
	
	#region チェックポイント（通常の卵割）
	void Start(){
		if(instance){
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
		StartCoroutine(Init());
	}
	
	/// <summary>
	/// Waits one frame at a time until the server side is ready; a setting that fails to parse
	/// leaves its int field at 0, because TryParse writes 0 on failure.
	/// </summary>
	private IEnumerator Init(){
		SM = ServerManager.Instance;
		while(!SM.isServerInited) yield return null;
		
		//サーバーから定数を取得
		int.TryParse(VelriNex.Server.GetBind("is_review_or_mailto",0), out is_review_or_mailto);//表示するかどうか
		int.TryParse(VelriNex.Server.GetBind("limitStartUpCnt",0), out limitStartUpCnt);//解禁条件
		review_or_mailto_stage = VelriNex.Server.GetBind("review_or_mailto_stage",0);
		review_or_mailto_chara = VelriNex.Server.GetBind("review_or_mailto_chara",0);
		int.TryParse(VelriNex.Server.GetBind("limit_lead_review_or_mail_cnt",0)
			, out limit_lead_review_or_mail_cnt);//確認の制限数
		int.TryParse(VelriNex.Server.GetBind("is_lead_review_or_mail_start",0)
			, out is_lead_review_or_mail_start);//起動時に促す
		int.TryParse(VelriNex.Server.GetBind("is_cnt_app_start",0)
			, out is_cnt_app_start);//起動回数で使う
		int.TryParse(VelriNex.Server.GetBind("is_cnt_app_pause",0)
			, out is_cnt_app_pause);//ポーズ回数で使う
		int.TryParse(VelriNex.Server.GetBind("review_or_mailto_share_cnt",0)
			, out review_or_mailto_share_cnt);//シェア回数
		int.TryParse(VelriNex.Server.GetBind("virtual_coin_greater_or_equal",0)
			, out virtual_coin_greater_or_equal);
		int.TryParse(VelriNex.Server.GetBind("virtual_coin_less_or_equal",0)
			, out virtual_coin_less_or_equal);
		long.TryParse(VelriNex.Server.GetBind("limitLeadTime",0)
			, out dt);
		//各Boolの定数を取得.
		for (int i=0; i<useKeyList.Length; i++) {
			// Add throws on a repeated key, so Init must run only once per instance, which the
			// singleton check in Start provides.
			useDics.Add(useKeyList[i], VelriNex.Server.GetBind(useKeyList[i],0));
		}

		isInit = true;
	}
	
	void Update(){
		if(!isInit) return;
		// Example: with virtual_coin_less_or_equal at 100, chips falling from 120 to 90 unlock
		// once; rising back to 101 takes the else branch and locks again.
		if (VelriNex.User.chip <= virtual_coin_less_or_equal && !lock_virtual_coin_less_or_equal) {
			lock_virtual_coin_less_or_equal = true;
			Unlock("use_virtual_coin_less_or_equal");
		}else if(VelriNex.User.chip > virtual_coin_less_or_equal && lock_virtual_coin_less_or_equal){
			lock_virtual_coin_less_or_equal = false;
			Lock ("use_virtual_coin_less_or_equal");
		}
		if (VelriNex.User.chip >= virtual_coin_greater_or_equal && !lock_virtual_coin_greater_or_equal) {
			lock_virtual_coin_greater_or_equal = true;
			Unlock ("use_virtual_coin_greater_or_equal");
		}else if(VelriNex.User.chip < virtual_coin_greater_or_equal && lock_virtual_coin_greater_or_equal){
			lock_virtual_coin_greater_or_equal = false;
			Lock ("use_virtual_coin_greater_or_equal");
		}
	}
	
	public void CheckPoint_Start(){
		// A call made before initialization only logs an error and then runs on with the zeroed
		// settings.
		if(!isInit) Debug.LogError("初期化する前に呼ばれています.");
		// GetStartUpCnt decides heavy-user status. When prompting at launch is enabled and the
		// player counts as heavy, the launch count resets and the stored deadline moves to nowTime
		// plus dt; nowTime was set by the coroutine before the callback runs.
		if (is_cnt_app_start == 1) {
			StartCoroutine(GetStartUpCnt((bool res) => {
				isHeavyUser = res;
				if (is_lead_review_or_mail_start == 1 && isHeavyUser) {
					Unlock("use_interval");
					PlayerPrefs.SetInt("nowStartUpCnt",0);
					PlayerPrefs.SetString("limitLeadTime",String.Empty+(nowTime + dt));
				}
			}));
		}
	}
	public void CheckPoint_Pause(){
		if(!isInit) Debug.LogError("初期化する前に呼ばれています.");
		if (is_cnt_app_pause == 1) {
			StartCoroutine(GetStartUpCnt((bool res) => {
				isHeavyUser = res;
			}));
		}
	}
	public void CheckPoint_Share(){
		if(!isInit) Debug.LogError("初期化する前に呼ばれています.");
		int nowShareCnt = 0;
		if (PlayerPrefs.HasKey("shareCnt")) {
			nowShareCnt = PlayerPrefs.GetInt("shareCnt");
		}
		nowShareCnt++;
		PlayerPrefs.SetInt("shareCnt",nowShareCnt);
		//nが0.なら無効.1以上が有効.
		if (review_or_mailto_share_cnt != 0 && nowShareCnt % review_or_mailto_share_cnt == 0) {
			Unlock("use_share");
		}
	}
	public void CheckPoint_Stage(int stage){
		if(!isInit) Debug.LogError("初期化する前に呼ばれています.");
		// The stage list is split on '|'. An entry that fails to parse becomes 0, so a stage
		// argument of 0 matches it.
		string[] entries = review_or_mailto_stage.Split("|"[0]);
		foreach(string set in entries){
			int s = 0;
			int.TryParse(set, out s);
			if (s == stage) {
				Unlock("use_stage");
			}
		}
	}
	public void CheckPoint_Key(string key){
		if(!isInit) Debug.LogError("初期化する前に呼ばれています.");
		// Matches raw strings against the same stage list and unlocks the same use_stage trigger
		// as CheckPoint_Stage.
		string[] entries = review_or_mailto_stage.Split("|"[0]);
		foreach(string set in entries){
			if (set == key) {
				Unlock("use_stage");
			}
		}
	}
	public void CheckPoint_CharaBuy(int id,int num){
		if(!isInit) Debug.LogError("初期化する前に呼ばれています.");
		string[] entries = review_or_mailto_chara.Split("|"[0]);
		foreach(string set in entries){
			int i = 0;
			int n = 0;
			// Entries take the form id/count, and entries without a slash are skipped; for
			// example, '5/2' unlocks when id is 5 and num is 2.
			if (set.Split("/"[0]).Length < 2) continue;
			int.TryParse(set.Split("/"[0])[0], out i);
			int.TryParse(set.Split("/"[0])[1], out n);
			if (i == id && n == num) {
				Unlock("use_chara_buy");
			}
		}
	}
	public void CheckPoint_Tap(decimal touch){
		decimal num = new decimal(1);
		// On a parse failure TryParse sets num to 0, and the zero check then turns tap prompting
		// off; otherwise every num-th touch unlocks.
		decimal.TryParse(VelriNex.Server.GetBind("review_or_mailto_touch_cnt",0), out num);
		if (num != new decimal(0) && touch % num == new decimal(0)) {
			Unlock("use_tap");
		}
	}
	/// <summary>
	/// theCnt counts the triggers whose list holds wall or or_wall; cnt sums the stored unlock_
	/// values over every trigger. Unlock stores useKeyList.Length (7) for or_wall, so a single
	/// or_wall unlock meets theCnt by itself, while each wall unlock adds only 1, so every wall
	/// trigger must be unlocked. The method returns true when no trigger has a wall entry.
	/// </summary>
	public bool InvisibleWallButton(){
		if(!isInit) Debug.LogError("初期化する前に呼ばれています.");
		int cnt = 0;
		int theCnt = 0;
		//記載されている定数を、それぞれ状態を見ていく.
		for (int i=0; i<useKeyList.Length; i++) {
			string[] conditions = useDics[useKeyList[i]].Split("|"[0]);
			for(int c=0;c<conditions.Length;c++){
				if(conditions[c] == "wall"){
					theCnt++;
					break;
				}else if(conditions[c] == "or_wall"){
					theCnt++;
					break;
				}
			}
			//保持者に、データが保持されているかどうか.
			if (PlayerPrefs.HasKey("unlock_"+useKeyList[i])) {
				cnt += PlayerPrefs.GetInt("unlock_"+useKeyList[i]);
			}
		}
		if (cnt >= theCnt) {
			return true;
		}
		return false;
	}
	#endregion
	
	#region IE
	/// <summary>
	/// Gets the server time into nowTime and adds one to the stored launch counter; on the first
	/// count it stores a deadline of nowTime plus limitLeadTime. While the time is at or before
	/// that deadline, or when the lead time is 0, the callback reports whether the counter has
	/// reached limitStartUpCnt. Past the deadline, the counter and the deadline start over and the
	/// callback is not invoked.
	/// </summary>
	IEnumerator GetStartUpCnt(Action<bool> callback){
		using (WWW www = new WWW(VelriNex.Server.AMS_TIME))
		{
			yield return www;
			if(www.error == null){
				long.TryParse(www.text, out nowTime);
			}else{
				Debug.Log("時間取得に失敗.");
				// A failed time request sends false to the callback and leaves the launch counter
				// untouched.
				callback.Invoke(false);
				yield break;
			}
		}
		int nowStartUpCnt = 0;
		if (PlayerPrefs.HasKey("nowStartUpCnt")) {//過去に同仕様で占め切りを作っていたら・・・.
			nowStartUpCnt = PlayerPrefs.GetInt("nowStartUpCnt");
		}
		nowStartUpCnt++;
		PlayerPrefs.SetInt("nowStartUpCnt",nowStartUpCnt);
		long dt = 0;
		long.TryParse(VelriNex.Server.GetBind("limitLeadTime",0), out dt);
		if (nowStartUpCnt == 1) {
			PlayerPrefs.SetString("limitLeadTime",String.Empty+(nowTime + dt));
		}
		long limitLeadTime = 0;//アプリが開かれた時に占め切られる時間は時間範囲以外を想定.
		if (PlayerPrefs.HasKey("limitLeadTime")) {
			long.TryParse(PlayerPrefs.GetString("limitLeadTime"), out limitLeadTime);
		}
		int limitStartUpCnt = 1;
		// An empty or unparsable setting makes TryParse write 0, so the count check then passes on
		// every call.
		int.TryParse(VelriNex.Server.GetBind("limitStartUpCnt",0), out limitStartUpCnt);
		if (nowTime <= limitLeadTime || dt == 0) {//閉め切りの範囲外なら機能する.
			if (nowStartUpCnt >= limitStartUpCnt) {
				callback.Invoke(true);
			}else{
				callback.Invoke(false);
			}
		}else{//閉め切りの範囲内なら起動時のカウントなどをリセットする.
			PlayerPrefs.SetInt("nowStartUpCnt",0);
			PlayerPrefs.SetString("limitLeadTime",String.Empty+(nowTime + dt));
		}
	}
	/// <summary>
	/// Returns early once a review reward has been recorded or when the feature flag is not 1.
	/// Messages are looked up with the suffix jp or en; any other language gets an empty suffix.
	/// The prompt counter grows only when the first dialog is answered, and islimit skips the cap.
	/// </summary>
	void LeadReviewOrMailto(bool islimit = false){//誘導開始
		if(PlayerPrefs.HasKey("is_review")){//レビューを経由してゲームを開始したことがあるかどうか.
			if (PlayerPrefs.GetInt("is_review") == 1) {
				return;
			}
		}
		if (is_review_or_mailto != 1) {
			return;
		}
		
		string language = String.Empty;
		switch (User.language) {
		case "Japanese":
			language = "jp";
			break;
		case "English":
			language = "en";
			break;
		}
		DialogManager.instance.SetLabel("YES","NO","Cancel");
		string msg = VelriNex.Server.GetBind("leadReviewMsg1_"+language);
		int lead_review_or_mail_cnt = 0;
		if (PlayerPrefs.HasKey("lead_review_or_mail_cnt")) {
			lead_review_or_mail_cnt = PlayerPrefs.GetInt("lead_review_or_mail_cnt");
		}
		if (lead_review_or_mail_cnt >= limit_lead_review_or_mail_cnt && !islimit) {//指定の回数以上促した回数がある場合,
			return;
		}
		// Answering yes leads to a review confirmation that opens the store through LateReview;
		// answering no leads to a mail prompt.
		DialogManager.instance.ShowSelectDialog(msg, (bool res1)=>{
			lead_review_or_mail_cnt++;
			PlayerPrefs.SetInt("lead_review_or_mail_cnt",lead_review_or_mail_cnt);
			if(res1){
				msg = VelriNex.Server.GetBind("leadReviewMsg2_"+language);
				DialogManager.instance.ShowSelectDialog(msg, (bool res2)=>{
					if(res2){
						StartCoroutine(LateReview());
					}
				});
			}else{
				msg = VelriNex.Server.GetBind("leadReviewMsg3_"+language);
				DialogManager.instance.ShowSelectDialog(msg, (bool res3)=>{
					if(res3){
						Application.OpenURL ("mailto:support@mail.example");
					}
				});
			}
		});
	}
	/// <summary>
	/// Opens the review page, waits one second, then grants reviewPoint chips just once, guarded by
	/// is_review, and syncs local data up to the server and back, in that order.
	/// </summary>
	IEnumerator LateReview(){
		Application.OpenURL(VelriNex.Server.GetBind("review_url"));
		//1.ユーザー情報をサーバーに送信
		//2.ユーザー情報をサーバーから受信
		yield return new WaitForSeconds(1.0f);
		if(PlayerPrefs.HasKey("is_review")){
			//既にポイントを受け取っています.
		}else{
			PlayerPrefs.SetInt("is_review",1);
			int chip = 0;
			int.TryParse(VelriNex.Server.GetBind("reviewPoint"),out chip);
			VelriNex.User.chip += chip;
			yield return StartCoroutine(ServerManager.instance.LocalToServer(false,false));
			yield return StartCoroutine(ServerManager.instance.ServerToLocal(false));
		}
	}
	#endregion
	
	#region 行動抑制
	/// <summary>
	/// Resets the unlock_ flag to 0 for wall or or_wall entries; review entries do nothing here, so
	/// a prompt already shown is not undone.
	/// </summary>
	void Lock(string useKeyName){
		string[] conditions = useDics[useKeyName].Split("|"[0]);
		for(int con =0 ;con < conditions.Length;con++){
			if(conditions[con] == "wall"){
				//壁メソッドに0を保存する
				PlayerPrefs.SetInt("unlock_"+useKeyName,0);
			}
			if(conditions[con] == "or_wall"){
				//壁メソッドに0を保存する
				PlayerPrefs.SetInt("unlock_"+useKeyName,0);
			}
		}
	}
	/// <summary>
	/// Each entry acts on its own: a list such as 'review|wall' both prompts and sets the flag to
	/// 1.
	/// </summary>
	void Unlock(string useKeyName){
		string[] conditions = useDics[useKeyName].Split("|"[0]);
		for(int con =0 ;con < conditions.Length;con++){
			if(conditions[con] == "review"){
				LeadReviewOrMailto();
			}
			if(conditions[con] == "wall"){
				//壁メソッドに1を保存する
				PlayerPrefs.SetInt("unlock_"+useKeyName,1);
			}
			if(conditions[con] == "or_wall"){
				//壁メソッドに数値を保存する
				PlayerPrefs.SetInt("unlock_"+useKeyName,useKeyList.Length);
			}
		}
	}
	/// <summary>
	/// Returning from pause (pauseStatus false) counts as a checkpoint, subject to
	/// is_cnt_app_pause.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if(!isInit) return;
		if(!pauseStatus){//戻ってきた直後に通知.
			CheckPoint_Pause();
		}
	}
	#endregion
}
