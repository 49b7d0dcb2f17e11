/// <summary>
/// Four kinds of friend list item, with List as the zero default.
/// </summary>
public enum FriendListItemType
{
    List,
    Regist,
    Pending,
    FriendApp,
}
