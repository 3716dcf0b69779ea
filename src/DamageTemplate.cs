using UnityEngine;

/// <summary>
/// The floating text of a tap (Lib/EnemyManager/DamageTemplate): Init places it and shows the
/// message in its colour; it rises for a second and is removed, hidden while one of the scenes in
/// VeilScene is shown.
/// </summary>
public class DamageTemplate : MonoBehaviour
{
	const float LIFE = 1.0f;
	string[] veilScene = new string[0];

	void Init(TextData data)
	{
		transform.position = data.pos;
		TextMesh text = GetComponent<TextMesh>();
		text.text = data.mes;
		text.color = data.color;
		veilScene = data.VeilScene;
		Destroy(gameObject, LIFE);
	}

	void Update()
	{
		transform.position += new Vector3(0, Time.deltaTime, 0);
		GameObject scene = SceneCreator.Instance.nowScene;
		GetComponent<MeshRenderer>().enabled = scene == null || System.Array.IndexOf(veilScene, scene.name) < 0;
	}
}
