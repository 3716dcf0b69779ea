/*
 * Boot object for the first scene. It turns vsync off, caps the frame rate at 30, and each frame
 * refreshes server bindings when the config file exists. Once DataManager and ExplainManager have
 * loaded, a first-time player with isExplained[0] false is sent to Story and anyone else to Main.
 * One second after the switch it starts the story, or starts the Main BGM and scene directories,
 * and then destroys itself.
 */
using UnityEngine;

/// <summary>
/// 最初のシーン～
/// </summary>
public class Init : MonoBehaviour
{
	FilterManager FM;
	SceneCreator SC;
	ServerManager SM;

	float timer;
	public GameObject Splash;

	bool isTransMain;
	bool isTransStory;

	string startScene = "ProdScene";

	void Start()
	{
		timer = 0;
		DontDestroyOnLoad(gameObject);

		// targetFrameRate only takes effect while vSyncCount is 0.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
		isTransMain = false;
		Global.Init();

	}

	void OnApplicationPause(bool pause)
	{
	}

	void Update()
	{
		//サーバの情報が更新されるのであれば、構文解析とキーとデータを組み合わせる
		if (System.IO.File.Exists(VelriNex.App.confPath))
		{
			VelriNex.Server.SetBind();
		}

		//awakeで関数使いすぎるとまずいので・・・
		//ローディング終了が安定するまで

		//データが全てロードされていてメインシーンにいない&&説明ができている
		if (DataManager.Instance.isLoadedAll && !isTransMain && ExplainManager.Instance.isLoaded)
		{
			//説明状態が初見であり、ストーリー画面でないのであれば
			if (!ExplainManager.Instance.isExplained[0] && !isTransStory)
			{
				//初見であるので、ストーリー画面に切り替え
				Application.LoadLevel("Story");
				// The flag stops the Story load from being requested again on later frames.
				isTransStory = true;
				Destroy(Splash);
			}
			//初見でなくて
			else if (ExplainManager.Instance.isExplained[0])
			{
				Application.LoadLevel("Main");
				isTransMain = true;
				Destroy(Splash);

				timer = 0;
			}
		}

		if (isTransMain || isTransStory)
		{
			// timer counts time from the requested switch, so the one-second checks below run in
			// the newly loaded scene.
			timer += Time.deltaTime;
		}


		//メインシーン(Main)にいて、
		if (Application.loadedLevelName == "Main" && timer >= 1)
		{
			SoundManager.Instance.PlayBGM(0);
			SceneCreator.Instance.CreateDirectories(startScene);
			Destroy(gameObject);
		}

		if (Application.loadedLevelName == "Story" && timer >= 1)
		{
			//尚、ストーリー画面への切り替えは以下でおこなう
			StoryManager.Instance.StartStory(0);
			Destroy(gameObject);
		}
	}
}
