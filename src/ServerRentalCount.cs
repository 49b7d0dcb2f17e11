/// <summary>
/// フレンドのレンタル回数.
/// </summary>
public class ServerRentalCount {
	public string	id;			//!< キャラID
	public string	count;		//!< レンタル数

	public ServerRentalCount()
	{
	}

	public CharacterType GetCharaType()
	{
		// Both getters parse the server strings on every call, and int.Parse throws on non-numeric
		// text.
		return (CharacterType)(int.Parse(id));
	}

	public int GetRentalCount()
	{
		return int.Parse(count);
	}
}
