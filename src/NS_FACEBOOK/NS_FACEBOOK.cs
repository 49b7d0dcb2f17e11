/// <summary>
/// The namespace that MapEditorProc imports. It uses nothing from it: FacebookManager is global.
/// </summary>
namespace NS_FACEBOOK
{
}
