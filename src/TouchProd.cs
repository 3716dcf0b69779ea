/*
 * Tappable object placed in pixel coordinates from the top-left corner. Each tap adds a
 * table-driven amount through DataManager, shows a floating "+amount" label and spawns sprites.
 * Each frame it recomputes its height, following the camera if set. Once far below, it slides off
 * the bottom; when back in range it rises past its rest point and settles at 550 pixels.
 */
using UnityEngine;
using System.Collections;
using VelriNex;

public class TouchProd : MonoBehaviour {
	
	Animator animator;
	
	bool isReadyTouch;
	int cntTouch;
	
	DataManager DM;
	
	public bool isAutoAddCollision;
	public bool isCameraFollow;
	
	public float x;
	public float y;
	public float z;

	Vector2 v;

	bool isHide;
	bool isAppear;
	bool isStart;
	bool isArrive;

	// Use this for initialization
	IEnumerator Init()
	{
		// Parked at (0, 0, -999) until the data is ready and the real position is set.
		transform.position = new Vector3(0,0,-999);
		DM = DataManager.Instance;
		yield return StartCoroutine(DM.Inited());
		if(isAutoAddCollision)
		{
			if(gameObject.GetComponent<BoxCollider2D>() != null)
			{
				Destroy(gameObject.GetComponent<BoxCollider2D>());
			}
			// A fresh BoxCollider2D sizes itself to the current sprite and replaces any old one.
			gameObject.AddComponent<BoxCollider2D>();
		}

		// Pixels convert to units with y growing downward, so raising y moves the object down.
		v = new Vector2(Global.BaseTopLeftX + x/Global.PixelToUnits,
								Global.BaseTopLeftY - y/Global.PixelToUnits);
		transform.position = new Vector3(v.x, v.y, z);
		
		scale = transform.localScale;
		miniScale = new Vector3(scale.x * 0.9f, scale.y * 0.9f, scale.z * 1.0f);
		
		isReadyTouch = true;
	}

	void Start () {
		cntTouch = 0;
		StartCoroutine(Init());

	}
	
	static int tap_interstitial_cnt = 0;

	
	// Update is called once per frame
	void Update () {
		
		v = new Vector2(Global.BaseTopLeftX + x/Global.PixelToUnits,
								Global.BaseTopLeftY - y/Global.PixelToUnits);
		if(isCameraFollow)
		v.y += Camera.main.transform.position.y;
		transform.position = new Vector3(transform.position.x,
										 v.y,
										 z);



		if(transform.position.y < -4.0f)
		{
			if(isHide == false)
			{
				// Sinks 50 pixels per frame until past BaseScreenHeight, then clamps there and
				// marks itself hidden.
				y = y + 50;
				if(y > Global.BaseScreenHeight)
				{
					y = Global.BaseScreenHeight;
					isHide = true;
					isAppear = false;
				}
			}
		}

		if(transform.position.y > -6.0f || isStart == true)
		{
			if(isAppear == false)
			{
				if(isHide == true)
				{
					isStart = true;

					if(isArrive == false)
					{
						y = y - 50;
					}

					// From y 500: it goes to 450, then 400 sets isArrive and bounces back to 450,
					// then 500, 550, and 600 clamps to 550, ending the motion.
					if(y < 450.0f || isArrive == true)
					{
						isArrive = true;

						y = y + 50;
						if(y > 550.0f)
						{
							y = 550.0f;
							isAppear = true;
							isHide = false;
							isStart = false;
							isArrive = false;
						}
					}	
				}
			}
		}
	}
	
	void OnLongTouchEnd()
	{
		transform.localScale = scale;
	}
	
	Vector3 scale;
	Vector3 miniScale;
	
	void OnLongTouch()
	{
		transform.localScale = miniScale;
	}
	
	void OnTouch()
	{
		if(isReadyTouch == false)
			return;
			
		OnLongTouchEnd();
		
		decimal plus = 0;
		
		// An empty item row means there is no touch reward, so the tap is ignored.
		if(DM.TableItemAt(DM.TouchprodName).Length <= 0)
			return;
		
		decimal.TryParse(DM.TableItemAt(DM.TouchprodName)[4], out plus);
		DM.SetAddProd(plus, true);
		
		GameObject damage = Util.CreateGameObject("Lib/EnemyManager/DamageTemplate",
															"DamageTemplate",
															transform);
		TextData textData = new TextData();
		textData.color = Color.green;
		textData.pos = new Vector3(transform.position.x + Random.Range(-0.1f, 0.1f)+ 0.5f, transform.position.y + 0.5f, transform.position.z);
		textData.mes = "+" + plus;
		textData.VeilScene = new string[]{"PurchaseScene", "StatusScene"};
		damage.SendMessage("Init", textData);
		
		if(DM.achievement.ContainsKey(DM.TouchprodName))
		{
			#region アチーブメントの表示ロジック
			// Only a 0 entry moves to 1, so later taps leave the achievement state alone.
			if(DM.achievement[DM.TouchprodName] == 0)
				DM.achievement[DM.TouchprodName] = 1;
			#endregion
		}

		cntTouch++;
		
		// cntTouch never resets, so explanation 2 triggers once per object, on the 15th accepted
		// tap.
		if(cntTouch == 15)
			ExplainManager.Instance.Explain(2);

		Prod(int.Parse(DM.TableItemAt(DM.TouchprodName)[9]));
		SoundManager.Instance.PlaySE(0);

	}
	
	void OnAnimation()
	{
		animator.SetBool("touch", false);
	}
	
	public GameObject kobito;
	
	void Prod(int num)
	{
		for(int i = 0; i < num; ++i)
		{
			GameObject k = GameObject.Instantiate(kobito);
			k.transform.parent = transform.parent;
			// Each spawn gets a random x between BaseTopLeftX and its negation, and a variant
			// drawn from StatusObject's openProd, which also picks its first sprite frame.
			float r = Random.Range(Global.BaseTopLeftX, -Global.BaseTopLeftX);
			k.transform.position = new Vector3(r,
												k.transform.position.y,
												k.transform.position.z);
			int rr = UnityEngine.Random.Range(0, StatusObject.Instance.openProd);
			k.name = "kobito" + rr;
			k.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("ProdScene/TouchProd/DataFile/kobito"+rr+"_0");
			k.SetActive(true);
		}
	}
}
