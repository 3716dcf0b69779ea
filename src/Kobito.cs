/*
 * A small sprite launched toward a point above its spawn. It flips between two frames while it
 * shrinks. Once it has passed its peak and fallen to y 1 or below, it fades out and destroys
 * itself.
 */
using UnityEngine;

public class Kobito : MonoBehaviour
{
	public float force;
	public GameObject Stage;	//現在のStage
	Vector3 stagePos = new Vector3(0,2,0);	//被写体-カメラ間
	
	float timer;	//α値調整
	float topY = -100.0f;
	public bool isTop;
	
	SpriteRenderer SR;
	Color oldColor;
	float alpha;
	float r;	//力の倍率を乱数で決定
	
	//AnimPath
	string path1;
	string path2;
	Sprite sp1;
	Sprite sp2;
	//Anim
	int cnt;
	float animTimer;
	
	// Use this for initialization
	void Start ()
	{
		r = Random.Range(0.8f, 1.0f);
		force = r * force;
		SR = GetComponent<SpriteRenderer>();
		oldColor = SR.color;
		
		// The x offset is quartered before normalizing, so from (4, -3) the direction is (-1, 5)
		// normalized, about (-0.2, 0.98).
		Vector2 v = new Vector2((stagePos.x - transform.position.x)/4, 
								(stagePos.y - transform.position.y)).normalized;
		GetComponent<Rigidbody2D>().AddForce(new Vector2(v.x*force, v.y*force));
		
		//Anim
		path1 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_0";
		path2 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_1";
		// Sprite paths come from the object name, which spawners set to "kobito" plus a variant
		// number in the same frame, before Start runs.
		sp1 = Resources.Load<Sprite>(path1);
		sp2 = Resources.Load<Sprite>(path2);
	}
	
	// Update is called once per frame
	void Update ()
	{
		//Sp
		OnAnim();
		transform.localScale = new Vector3(transform.localScale.x * 0.985f, transform.localScale.y * 0.985f, transform.localScale.z);
		//Judge
		if(transform.position.y >= topY)
		{
			topY = transform.position.y;
		}
		else
		{
			isTop = true;
		}
		
		if(isTop)
		{
			if(transform.position.y <= 1)
			{
				timer += Time.deltaTime;
				// Alpha falls by 10 per second, so the fade lasts 0.1 s.
				alpha = 1.0f - 10*timer;
				SR.color = new Color(oldColor.r,
										oldColor.g,
										oldColor.b,
										alpha);
				
				if(SR.color.a <= 0)
				{
					Destroy(gameObject);
				}
			}
		}
	}
	
	void OnAnim()
	{
		animTimer += Time.deltaTime;
		if(animTimer > 0.3f)
		{
			if(cnt % 2 == 0)
			{
				SR.sprite = sp1;
				cnt ++;
			}
			else
			{
				SR.sprite = sp2;
				cnt ++;
			}
			
			animTimer = 0.0f;
		}
	}
}
