/*
 * Bridges the game's background state to an Android notification plugin. StartPause(true) converts
 * the production values to double and hands them, with weapon counts, enemy info and messages, to
 * the plugin's startService. StartPause(false) stops the service and parses its comma-separated
 * reply into weaponNum, the prod fields, energy, background_interval and log. isSetBackParamater
 * is false between the two calls and true once a reply has been parsed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotificationManager : SMonoBehaviour<NotificationManager>{

	private static AndroidJavaObject m_plugin;
	private static GameObject m_instance;

	public static string msg = string.Empty;
	public int[] weaponNum;
	public decimal _prod;
	public decimal _sumprod;
	public decimal _maxprod;
	public float _energy; 
	public double background_interval;
	public List<string> log = new List<string>();
	public bool isSetBackParamater;
	
	public void Awake() {
		m_instance = this.gameObject;
		m_plugin = new AndroidJavaObject("com.ikusei.androidnotification.IkuseiNotification");
		if(m_plugin == null)
		{
			Debug.Log("miss notification!");
			return;
		}
	}
	
	public void StartPause(bool status, int[] have, int interval, decimal maxprod, decimal speed, decimal prod, float energy, float damage, bool isTwoParamater, string[] enemyInfo, string[] message){
		if (status) {
			// Device application will be paused
			Debug.Log("Device: applicationWillResignActive or onPause");
			double dmaxprod = (double)maxprod;
			double dspeed = (double)speed;
			double dprod = (double)prod;
			// Cleared on pause so readers don't take the previous reply's values as current.
			isSetBackParamater = false;
			foreach(string m in message) Debug.Log(m);
			Debug.Log("" + dmaxprod + "," + dspeed + "," + dprod + "," + energy + "," + damage);
			m_plugin.Call("startService", have, interval, dmaxprod, dspeed, dprod, energy, damage, isTwoParamater, enemyInfo, message);
		}else{
			// Device application will be unpaused
			Debug.Log("Device: applicationDidBecomeActive or onResume");
			msg = m_plugin.Call<string>("stopService");
			Debug.Log("Device: msg: " + msg);
			// Expected reply: interval, weaponNum values joined by '|', prod, sumprod, maxprod, energy,
			// then any number of log entries.
			string[] send_messages = msg.Split(","[0]);
			background_interval = Double.Parse(send_messages[0]);
			string[] hstr = send_messages[1].Split("|"[0]);
			for(int i = 0; i < hstr.Length; i++) {
				// weaponNum must already be at least as long as the returned list, or this throws.
				weaponNum[i] = int.Parse(hstr[i]);
			}
			double dprod = Double.Parse(send_messages[2]);
			// Round-trips through a one-decimal string to get a decimal: 12.34 becomes "12.3" and
			// then 12.3m.
			string sprod = dprod.ToString("N1");
			_prod = decimal.Parse(sprod);
			
			double dsumprod = Double.Parse(send_messages[3]);
			string ssumprod = dsumprod.ToString("N1");
			_sumprod = decimal.Parse(ssumprod);
			
			double dmaxprod  = Double.Parse(send_messages[4]);
			string smaxprod = dmaxprod.ToString("N1");
			_maxprod = decimal.Parse(smaxprod);
			
			_energy = float.Parse(send_messages[5]);
			log.Clear();
			// Fields from index 6 on are log entries, so "5,1|2,3,4,5,0.5,a,b" yields log [a, b].
			if(send_messages.Length > 6){
				for(int i = 6; i < send_messages.Length; i++){
					log.Add(send_messages[i]);
				}
			}
			isSetBackParamater = true;
		}
	}

}
