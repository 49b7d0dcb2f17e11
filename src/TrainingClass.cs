using System;

/// <summary>
/// 訓練所. Researches the next level of one unit (or, with CharacterType.MAGIC, one magic); the
/// level is raised when the research time has passed, unless the research is stopped.
/// </summary>
public class TrainingClass : FacilityBaseClass
{
	private class TrainingSaveData : FacilityBaseSaveData
	{
		public int		iCharaType;
		public int		iMagicType;
		public string	sCharaCompleteDate;
	}

	CharacterType	m_eCharaType = CharacterType.CHR_NONE;	// 研究中のキャラ
	MagicType		m_eMagicType = MagicType.None;			// 研究中の魔法
	DateTime		m_tCharaCompleteDate;					// 研究完了日時
	bool			m_bUpgradeStop;							// 研究停止中

	public override string ToJsonString()
	{
		TrainingSaveData pData = new TrainingSaveData();
		_SaveBase( pData );
		pData.iCharaType = (int)m_eCharaType;
		pData.iMagicType = (int)m_eMagicType;
		pData.sCharaCompleteDate = m_tCharaCompleteDate.ToBinary().ToString();
		return JsonMapper.ToJson( pData );
	}

	public override void LoadFromJsonString( string data )
	{
		TrainingSaveData pData = JsonMapper.ToObject<TrainingSaveData>( data );
		if( _LoadBase( pData ) ){
			m_eCharaType = (CharacterType)pData.iCharaType;
			m_eMagicType = (MagicType)pData.iMagicType;
			m_tCharaCompleteDate = DateTime.FromBinary( long.Parse( pData.sCharaCompleteDate ) );
		}
	}

	protected override void _Process()
	{
		if( m_bAllStop || m_eSceneType != SceneType.Main ){
			return;
		}
		if( m_eCharaType == CharacterType.CHR_NONE || m_bUpgradeStop ){
			return;
		}
		if( GlobalVariable.Instance.GetNowTime() < m_tCharaCompleteDate ){
			return;
		}
		// 研究完了
		if( m_eCharaType == CharacterType.MAGIC ){
			MagicManager.Instance.SetMagicLevel( m_eMagicType, MagicManager.Instance.GetMagicLevel( m_eMagicType ) + 1 );
			FacilityAutoUpload.Instance.AddSyncMagicSaveData();
		}
		else{
			CharacterManager.Instance.AddUnitLevel( m_eCharaType );
			FacilityAutoUpload.Instance.AddSyncUnitSaveData();
		}
		CanselResearch();
		FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this );
	}

	/// <summary>
	/// While it researches, the menu offers its cancel and finish-now buttons.
	/// </summary>
	public override OperationMenuMode GetOperationMenuMode()
	{
		return m_eCharaType == CharacterType.CHR_NONE ? OperationMenuMode.Labo : OperationMenuMode.LaboCansel;
	}

	public CharacterType GetCharacterType()
	{
		return m_eCharaType;
	}

	public MagicType GetMagicType()
	{
		return m_eMagicType;
	}

	public DateTime GetCharaCompleteDate()
	{
		return m_tCharaCompleteDate;
	}

	public void SetCharaCompleteDate( DateTime tDate )
	{
		m_tCharaCompleteDate = tDate;
	}

	public void SetCompleteDate( DateTime tDate )
	{
		m_completeDate = tDate;
	}

	public bool IsUpgradeStop()
	{
		return m_bUpgradeStop;
	}

	public void SetUpgradeStop( bool bStop )
	{
		m_bUpgradeStop = bStop;
	}

	/// <summary>
	/// 研究開始: the unit (or, for CharacterType.MAGIC, the magic) gains a level at tComplete.
	/// </summary>
	public void StartResearch( CharacterType eChara, MagicType eMagic, DateTime tComplete )
	{
		m_eCharaType = eChara;
		m_eMagicType = eMagic;
		m_tCharaCompleteDate = tComplete;
	}

	/// <summary>
	/// 研究中止: nothing is researched any more.
	/// </summary>
	public void CanselResearch()
	{
		m_eCharaType = CharacterType.CHR_NONE;
		m_eMagicType = MagicType.None;
	}
}
