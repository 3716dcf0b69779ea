using UnityEngine;

/// <summary>
/// Dont destroy on load object.
/// </summary>
public class DontDestroyOnLoadObject : MonoBehaviour
{
    /// <summary>
    /// Keeps its GameObject across scene loads.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
