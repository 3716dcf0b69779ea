// The boot scene, as Unity would load it: one object per manager, with the fields that the
// scripts read wired. Each object is built inactive and then switched on, so its fields are set
// before Awake, as a scene's are.
using System;
using UnityEngine;

public static class BootScene
{
	public static void Build()
	{
		Make("DialogManager", typeof(DialogManager));
		GameObject server = Make("ServerManager", typeof(ServerManager), go => {
			GameObject area = Child(go, "TextArea", false);
			ServerManager sm = go.GetComponent<ServerManager>();
			sm.TextArea = area;
			sm.showDownloadZIPText = area.AddComponent<TextMesh>();
		});
		Make("FilterManager", typeof(FilterManager), go => {
			FilterManager fm = go.GetComponent<FilterManager>();
			fm.filterPrefab = Resources.Load<GameObject>("Prefab/Filter");
			fm.indicatorPrefab = Resources.Load<GameObject>("Prefab/FilterIndicator");
		});
		Make("MemoryManager", typeof(MemoryManager));
		Make("NotificationManager", typeof(NotificationManager));
		Make("AdManager", typeof(AdManager));
		Make("AD_AdMob", typeof(AD_AdMob), go => go.GetComponent<AD_AdMob>().admobIndicator = Child(go, "AdMobIndicator", true));
		Make("AD_AMoAdManager", typeof(AD_AMoAdManager), go => go.GetComponent<AD_AMoAdManager>().indicator = Child(go, "AMoAdIndicator", true));
		Make("AD_IGAWorks", typeof(AD_IGAWorks));
		Make("AD_CARewardCampaign", typeof(AD_CARewardCampaign));
		Make("CARewardManager", typeof(CARewardManager), go => go.GetComponent<CARewardManager>().Obj_BackApp = Child(go, "BackApp", true));
		Make("ReviewManager", typeof(ReviewManager));
		Make("SNSManager", typeof(SNSManager));
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Indicator")).name = "Indicator";
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Popup")).name = "Popup";
	}

	static GameObject Make(string name, Type script, Action<GameObject> wire = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent(script);
		if (wire != null) wire(go);
		go.SetActive(true);
		return go;
	}

	static GameObject Child(GameObject parent, string name, bool active)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.SetActive(active);
		return child;
	}
}
