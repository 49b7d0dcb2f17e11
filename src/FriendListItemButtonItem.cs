/// <summary>
/// Button slots of a friend list item; Max is 6, one past BTN_APP.
/// </summary>
public enum FriendListItemButtonItem
{
    None,
    BTN_NAMEPLATE,
    BTN_INFO,
    BTN_REGIST,
    BTN_ERASE,
    BTN_APP,
    Max,
}
