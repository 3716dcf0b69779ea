/*
 * Plays a story in the Story scene. StartStory instantiates a background, banner, story image,
 * scrolling text, skip button and two filters under this persistent object, and Update then lowers
 * the text's CommonSetting y by one per frame until it reaches topY. ChangeStoryScene loads Story
 * and records the story number, and Update starts that story once the scene is loaded. OnSlide
 * moves the text by swipes within topY to bottomY, and OnEndStory destroys the instantiated
 * objects.
 */
using UnityEngine;

/// <summary>
/// ストーリーを再生
/// </summary>
public class StoryManager : SMonoBehaviour<StoryManager>
{
	//変数宣言
	public GameObject story;
	public GameObject Text;
	public GameObject skipButton;

	public GameObject BG;
    public GameObject Banner;
	public GameObject Filter0;
	public GameObject Filter1;

	TextMesh TM;

	bool isStart;
	CommonSetting CS;

	float topY = -100f;
    float bottomY = 1400f;

	bool isTransStory;

	bool isStop;

	//インスタンス化する変数宣言
	GameObject st;
	GameObject t;
	GameObject bt;
	GameObject bg;
    GameObject bn;
	GameObject filter0;
	GameObject filter1;

	int storyNum;

	void Start()
	{
		//シーンを切り替えても破棄しない
		DontDestroyOnLoad(gameObject);
	}


	void Update()
	{
        if(Application.loadedLevelName != "Story"){
            return;
        }
		// Auto-scroll only moves y while it lies in (topY, bottomY]. If y starts above bottomY,
		// for example at 1500, the text does not scroll and isStop is not set.
		if (isStart && !isStop)
		{
			//自動スクロール

			if (CS.y > topY && CS.y <= bottomY)
			{
				CS.y--;
			}

			// Once y reaches -100, auto-scroll stays stopped until StartStory clears isStop.
			if (CS.y <= topY)
			{
				isStop = true;
			}
		}

		// Set by ChangeStoryScene. The story starts on the first frame the Story scene is loaded,
		// and the flag is cleared so it starts only once.
		if (isTransStory && Application.loadedLevelName == "Story")
		{
			isTransStory = false;
			StartStory(storyNum);
		}
	}

	//ストーリー開始
	public void StartStory(int num)
	{
		//インスタンス化
		bg = Instantiate(BG);
		bg.transform.parent = transform;
		bg.SetActive(true);

        bn = Instantiate(Banner);
        bn.transform.parent = transform;
        bn.SetActive(true);

		st = Instantiate(story);
		st.transform.parent = transform;
        // Sprites are chosen by number, so num 2 loads StoryScene/story2.png here and
        // StoryScene/text2.png for the text.
        st.GetComponent<SpriteSetting>().SetSprite("StoryScene/story"+num+".png",true,false);
		st.SetActive(true);

		t = Instantiate(Text);
		t.transform.parent = transform;
        t.GetComponent<SpriteSetting>().SetSprite("StoryScene/text"+num+".png",true,false);
		t.SetActive(true);

        // Story 1 hides the text's bt_start child.
        if(num == 1){
            t.transform.FindChild("bt_start").gameObject.SetActive(false);
        }

		CS = t.GetComponent<CommonSetting>();

		bt = Instantiate(skipButton);
		bt.transform.parent = transform;
		bt.SetActive(true);

		filter0 = Instantiate(Filter0);
		filter0.transform.parent = transform;
		filter0.SetActive(true);

		filter1 = Instantiate(Filter1);
		filter1.transform.parent = transform;
		filter1.SetActive(true);

		isStart = true;
		isStop = false;
		SoundManager.Instance.PlayBGM(0);
	}

	//ストーリー終了
	public void OnEndStory()
	{
		isTransStory = false;
		Destroy(st);
		Destroy(t);
		Destroy(bt);
		Destroy(bg);
		Destroy(filter0);
		Destroy(filter1);
        Destroy(bn);
	}

	public void ChangeStoryScene(int num)
	{
		Application.LoadLevel("Story");
		isTransStory = true;
		storyNum = num;
	}

	float nextY;

	//上下スワイプでストーリーが移動する
	public void OnSlide(float dy)
	{
		// A swipe that would move y outside topY to bottomY is ignored rather than clamped. For y
		// 1390 and dy -20, nextY is 1410, so nothing moves.
		nextY = CS.y - dy;
		if (nextY >= topY && nextY <= bottomY)
		{
			CS.y -= dy;
		}
	}
}
