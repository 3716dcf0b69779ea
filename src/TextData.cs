using UnityEngine;

/// <summary>
/// What a floating text (Lib/EnemyManager/DamageTemplate) shows: its colour, position and message,
/// and the scenes in which it is hidden.
/// </summary>
public class TextData
{
	public Color color;
	public Vector3 pos;
	public string mes;
	public string[] VeilScene;
}
