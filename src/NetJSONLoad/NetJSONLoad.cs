/// <summary>
/// The namespace that ResultEventListData and ResultSpecialMapData import. They use nothing
/// from it: their JsonMapper is the global one.
/// </summary>
namespace NetJSONLoad
{
}
