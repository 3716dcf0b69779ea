/// <summary>
/// The debug menu's button; the release build keeps only its lookup.
/// </summary>
public class DebugButton : SMonoBehaviour<DebugButton>
{
}
