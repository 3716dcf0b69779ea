using UnityEngine;

/// <summary>
/// What an enemy takes, from column 7 of the enemy table ("energy% MP%"): each encounter takes
/// that share of the energy and of the MP given.
/// </summary>
public class EnemyManager : SMonoBehaviour<EnemyManager>
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public float OnDamage(string key, int num, float energy)
	{
		DataManager DM = DataManager.Instance;
		float damage = energy * float.Parse(DM.TableEnemyAt(key)[7].Split(' ')[0]) / 100f * num;
		DM.SetSubEnergy(damage, true);
		return damage;
	}

	public decimal OnDestroyed(string key, int num, decimal prod)
	{
		DataManager DM = DataManager.Instance;
		decimal destroy = prod * decimal.Parse(DM.TableEnemyAt(key)[7].Split(' ')[1]) / 100 * num;
		DM.SetSubProd(destroy, true);
		return destroy;
	}
}
