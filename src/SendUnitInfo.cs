/// <summary>
/// Describes one batch of units that is sent. The constructor zeroes every field.
/// </summary>
public class SendUnitInfo
{
	/// <summary>
	/// タイプ
	/// </summary>
	public int type;
	/// <summary>
	/// 数
	/// </summary>
	public int	num;
	/// <summary>
	/// レベル
	/// </summary>
	public int level;
	/// <summary>
	/// レンタルユニットかどうか
	/// </summary>
	public bool	rental;

	public SendUnitInfo()
	{
		type	= 0;
		num		= 0;
		level	= 0;
		rental	= false;
	}
}
