/// <summary>
/// Scene kinds numbered 0 to 4, MapEditor first, with no sentinel.
/// </summary>
public enum SceneMode
{
	MapEditor,
	MapViewer,
	MapFullEditor,
	Battle,
	Title
}
