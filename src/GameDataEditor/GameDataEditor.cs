/// <summary>
/// The namespace that MapEditorProc imports. It uses nothing from it.
/// </summary>
namespace GameDataEditor
{
}
