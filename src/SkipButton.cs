/*
 * Skips the story. A tap plays a sound and loads Main, and the button survives the load so that,
 * once Main is loaded, it starts the BGM, builds the ProdScene directories and has StoryManager
 * destroy the story objects.
 */
using UnityEngine;

/// <summary>
/// ストーリースキップボタン
/// </summary>
public class SkipButton : MonoBehaviour
{
	SpriteRenderer SR;
	SoundManager SM;
	bool isTransMain;

	void Start()
	{
		SR = GetComponent<SpriteRenderer>();
		SM = SoundManager.Instance;

		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (!isTransMain)
		{
			return;
		}

		// This check runs every frame after the tap until Main is active, then clears the flag so
		// the setup runs once.
		if (Application.loadedLevelName == "Main")
		{
			isTransMain = false;
			SoundManager.Instance.PlayBGM(0);
			SceneCreator.Instance.CreateDirectories("ProdScene");
            StoryManager.Instance.OnEndStory();
		}
	}

	void OnTouch()
	{
		Debug.Log("SkipButtonタッチしました");

		SoundManager.Instance.PlaySE(0);
		Application.LoadLevel("Main");
		isTransMain = true;
	}

	void OnLongTouch()
	{
		SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	void OnLongTouchEnd()
	{
		SR.color = new Color(1f, 1f, 1f, 1f);
	}
}
