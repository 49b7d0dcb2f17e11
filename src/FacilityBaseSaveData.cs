/// <summary>
/// The fields every facility writes in its save JSON (ToJsonString); the facility classes
/// derive their own save data from it. Read back with the string constructor.
/// </summary>
public class FacilityBaseSaveData
{
	public int		Ver;	// データバージョン
	public int		Hp;		// HP
	public int		Lv;		// レベル
	public int		Type;	// 施設タイプ
	public string	Date;	// 完成日時(DateTime.ToBinary)
	public int		Make;	// 建設中フラグ

	public FacilityBaseSaveData()
	{
	}

	/// <summary>
	/// Reads the base fields from a facility's save JSON; the fields of derived data are skipped.
	/// </summary>
	public FacilityBaseSaveData( string data )
	{
		FacilityBaseSaveData pData = JsonMapper.ToObject<FacilityBaseSaveData>( data );
		Ver		= pData.Ver;
		Hp		= pData.Hp;
		Lv		= pData.Lv;
		Type	= pData.Type;
		Date	= pData.Date;
		Make	= pData.Make;
	}

	public FacilityType GetFacilityType()
	{
		return (FacilityType)Type;
	}

	public int GetLevel()
	{
		return Lv;
	}
}
