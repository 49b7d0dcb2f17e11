/// <summary>
/// The namespace that NpcMapData and PlayerSaveDataDownloadProc import. They use nothing from it.
/// </summary>
namespace WsWebService.Ws.VsFriend
{
}
