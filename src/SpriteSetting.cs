using UnityEngine;
using VelriNex;

/// <summary>
/// Sets its SpriteRenderer's sprite from the art downloaded from the server (Img/&lt;path&gt;).
/// A dynamic sprite whose path is set before the object starts is loaded at Start.
/// </summary>
public class SpriteSetting : MonoBehaviour
{
	public string path = string.Empty;
	public bool isDynamicSprite;
	public bool isPivotBottom;

	void Start()
	{
		if (isDynamicSprite)
		{
			Load();
		}
	}

	public void SetSprite(string path, bool isDynamicSprite, bool isPivotBottom)
	{
		this.path = path;
		this.isDynamicSprite = isDynamicSprite;
		this.isPivotBottom = isPivotBottom;
		Load();
	}

	void Load()
	{
		GetComponent<SpriteRenderer>().sprite = Util.GetSprite(path, isPivotBottom ? new Vector2(0.5f, 0f) : Util.center);
	}
}
