/*
 * Survives scene loads, and every 60 seconds of accumulated frame time saves DataManager's save
 * data and then Memorizer's state.
 */
using UnityEngine;

/// <summary>
/// オートセーブ
/// </summary>
public class AutoSave : MonoBehaviour
{
	float timer = 0;
	float time = 60;
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		//60秒につき一回オートセーブ
		timer += Time.deltaTime;
		if (timer >= time)
		{
			Debug.Log("AutoSave");
			timer = 0;
            DataManager.Instance.SaveSaveData();

            Memorizer.Save();
		}
	}
}
