/// <summary>
/// The namespace that MapEditorProc imports. It uses nothing from it: touches are read through
/// InputManager.
/// </summary>
namespace TouchTracker
{
}
