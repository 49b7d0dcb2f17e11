/// <summary>
/// Friend and Ranking menus, bracketed by None at zero and End at three.
/// </summary>
public enum FriendRankingMenuType
{
    None,
    Friend,
    Ranking,
    End,
}
