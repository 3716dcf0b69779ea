/*
 * Shows a loading indicator that lives across scenes as a single instance. isUse switches on or
 * off the renderers of two child objects and the background's collider. While it is on, the
 * Indicator child's sprite steps through the loaded frames every 0.1 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Indicator : MonoBehaviour {
	private Dictionary<string,GameObject> obj;
	private int loopCnt = 8;
	public static Indicator instance;
	private Sprite[] sprites;
	SpriteRenderer sr;
	float timer;
	int animeCnt;
	public bool isUse;


	void Awake() {
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		this.isUse = false;
	}
	
	void Init(){
		this.obj = new Dictionary<string, GameObject>();
		foreach(Transform t in this.transform){
			this.obj.Add(t.gameObject.name,t.gameObject);
		}
		// Children are found by name, so Init needs children named Indicator and IndicatorBG; two
		// children with the same name make Add throw.
		sr = this.obj["Indicator"].GetComponent<SpriteRenderer>();
		this.sprites = new Sprite[this.loopCnt + 1];
		for(int i=0;i<this.loopCnt;i++){
			this.sprites[i] = Resources.Load<Sprite>("Image/Indicator/img"+(i+1));
		}
		this.animeCnt = 0;
		this.isUse = false;
	}
	void Update(){
		if(!isUse){
			if(this.obj == null){
				this.Init();
			}
			this.obj["Indicator"].GetComponent<Renderer>().enabled = false;
			this.obj["IndicatorBG"].GetComponent<Renderer>().enabled = false;
			this.obj["IndicatorBG"].GetComponent<Collider2D>().enabled = false;
			return;
		}

		if(this.obj == null){
			this.Init();
		}
		this.obj["Indicator"].GetComponent<Renderer>().enabled = true;
		this.obj["IndicatorBG"].GetComponent<Renderer>().enabled = true;
		this.obj["IndicatorBG"].GetComponent<Collider2D>().enabled = true;
		
		this.timer += Time.deltaTime;
		// A frame advances only once 0.1 seconds has built up; timer then resets to zero, so any
		// time past 0.1 is dropped.
		if(this.timer < 0.1f) return;
		
		sr.sprite = this.sprites[this.animeCnt];
		
		this.animeCnt++;
		
		if(this.animeCnt >= this.loopCnt)
		{
			this.animeCnt = 0;
		}
		
		this.timer = 0;
	}
}
