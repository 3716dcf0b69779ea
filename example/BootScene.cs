// The boot scene, as Unity would load it: one object per manager, with the fields that the
// scripts read wired. Each object is built inactive and then switched on, so its fields are set
// before Awake, as a scene's are.
using System;
using UnityEngine;

public static class BootScene
{
	/// <summary>
	/// Objects are made in this order, and each Make switches its object on before the next one is
	/// created, so a manager's Awake runs before any later manager exists.
	/// </summary>
	public static void Build()
	{
		Make("DialogManager", typeof(DialogManager));
		Make("ServerManager", typeof(ServerManager), go => {
			// The text area starts hidden, and its TextMesh is added here so that
			// showDownloadZIPText refers to the component on that child.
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
		Make("NotificationManager", typeof(NotificationManager), Keep);
		Make("AdManager", typeof(AdManager));
		Make("AD_AdMob", typeof(AD_AdMob), go => go.GetComponent<AD_AdMob>().admobIndicator = Child(go, "AdMobIndicator", true));
		Make("AD_AMoAdManager", typeof(AD_AMoAdManager), go => {
			// A child made active still stays hidden in the hierarchy until Make switches the
			// parent on.
			GameObject indicator = Child(go, "AMoAdIndicator", true);
			indicator.AddComponent<AMoAdIndicatorController>();
			// AddComponent returns the view, whose gameObject is the View child, so the
			// BoxCollider2D goes on that same child.
			Child(indicator, "View", true).AddComponent<AMoAdIndicatorView>().gameObject.AddComponent<BoxCollider2D>();
			go.GetComponent<AD_AMoAdManager>().indicator = indicator;
		});
		Make("AD_IGAWorks", typeof(AD_IGAWorks));
		Make("AD_CARewardCampaign", typeof(AD_CARewardCampaign));
		Make("CARewardManager", typeof(CARewardManager), go => go.GetComponent<CARewardManager>().Obj_BackApp = Child(go, "BackApp", true));
		Make("ReviewManager", typeof(ReviewManager));
		Make("SNSManager", typeof(SNSManager));
		// Instantiate gives the copy a "(Clone)" suffix, and renaming it lets a lookup by name
		// such as GameObject.Find("Indicator") reach it.
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Indicator")).name = "Indicator";
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Popup")).name = "Popup";
		Make("Init", typeof(Init), go => {
			go.GetComponent<Init>().Splash = Child(go, "Splash", true);
			go.GetComponent<Init>().Splash.AddComponent<SpriteRenderer>();
		});
		Make("DataManager", typeof(DataManager));
		Make("ExplainManager", typeof(ExplainManager));
		Make("SoundManager", typeof(SoundManager));
		Make("SceneCreator", typeof(SceneCreator), go => {
			// The Keep marker and the list asset are both in place before activation.
			Keep(go);
			go.GetComponent<SceneCreator>().dirList = Resources.Load<TextAsset>("DataFile/HierarchyList");
		});
		Make("StoryManager", typeof(StoryManager), go => {
			StoryManager sm = go.GetComponent<StoryManager>();
			sm.story = Resources.Load<GameObject>("Story/Story");
			sm.Text = Resources.Load<GameObject>("Story/Text");
			sm.skipButton = Resources.Load<GameObject>("Story/SkipButton");
			sm.BG = Resources.Load<GameObject>("Story/BG");
			sm.Banner = Resources.Load<GameObject>("Story/Banner");
			sm.Filter0 = Resources.Load<GameObject>("Story/Filter0");
			sm.Filter1 = Resources.Load<GameObject>("Story/Filter1");
		});
		Make("EnemyManager", typeof(EnemyManager));
		Make("AutoSave", typeof(AutoSave));
		Make("BackGroundManager", typeof(BackGroundManager), Keep);
		// The SpriteRenderer is added while the object is inactive, so it is there when
		// CoverManager's Awake runs.
		Make("CoverManager", typeof(CoverManager), go => go.AddComponent<SpriteRenderer>());
		Make("TapjoyLib", typeof(TapjoyLib));
		Make("AD_NoahManager", typeof(AD_NoahManager));
	}

	// A manager that must outlive Application.LoadLevel but does not keep itself.
	static void Keep(GameObject go) { go.AddComponent<DontDestroyOnLoadObject>(); }

	/// <summary>
	/// wire may be null; otherwise it runs while the object is still inactive, between AddComponent
	/// and activation.
	/// </summary>
	static GameObject Make(string name, Type script, Action<GameObject> wire = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		// On an inactive object, the added script's Awake waits until the object is switched on
		// below.
		go.AddComponent(script);
		if (wire != null) wire(go);
		go.SetActive(true);
		return go;
	}

	static GameObject Child(GameObject parent, string name, bool active)
	{
		GameObject child = new GameObject(name);
		// The child's own active flag is set after parenting, and it shows only once the parent is
		// active too.
		child.transform.parent = parent.transform;
		child.SetActive(active);
		return child;
	}
}
