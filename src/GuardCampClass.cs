using System.Collections.Generic;

/// <summary>
/// 兵舎. The units kept at the camp are shown walking around it on the map.
/// </summary>
public class GuardCampClass : FacilityBaseClass
{
	List<CharaBaseClass>	m_pWalkAroundUnitList = new List<CharaBaseClass>();
	bool					m_bWalkAroundUnit;		// 表示ユニット作成済み

	/// <summary>
	/// Makes the walking units of the camp's units once the camp is built.
	/// </summary>
	protected override void _Process()
	{
		if( m_bAllStop || m_eSceneType != SceneType.Main || m_bWalkAroundUnit || !IsCompleteData() ){
			return;
		}
		m_bWalkAroundUnit = true;
		int iNum = GlobalVariable.Instance.GetEmploymentUnitCount( true );
		for( int i = 0; i < iNum; i++ ){
			CharacterType eType = GlobalVariable.Instance.GetEmploymentUnit( i, true ).GetCharacterType();
			CharaBaseClass pChara = CharacterManager.Instance.Create( eType, "CampUnit" + i ).GetComponent<CharaBaseClass>();
			pChara.SetBlockPos( GetBlockPos() );
			pChara.SetPosition( GetPosition() );
			pChara.SetGroupMask( 0 );
			pChara.SetCharacterMode( CharacterMode.Player );
			m_pWalkAroundUnitList.Add( pChara );
		}
	}

	public override OperationMenuMode GetOperationMenuMode()
	{
		return OperationMenuMode.Employ;
	}

	/// <summary>
	/// Releases the walking units; they are made again from the camp's units.
	/// </summary>
	public void ResetWalkAroundUnitList()
	{
		for( int i = 0; i < m_pWalkAroundUnitList.Count; i++ ){
			CharacterManager.Instance.ReleaseCharacter( m_pWalkAroundUnitList[i] );
		}
		m_pWalkAroundUnitList.Clear();
		m_bWalkAroundUnit = false;
	}
}
