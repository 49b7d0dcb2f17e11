using System.Collections.Generic;

/// <summary>
/// The unlock table of one facility: for the fortress, FortressUnlockItem rows (how many of each
/// facility), for the inn InnUnlockItem rows, for the magic lab MagicLaboUnlockItem rows.
/// </summary>
public class UnlockInfo
{
	private List<object>	m_pItemList = new List<object>();	// 解放情報

	/// <summary>
	/// Reads the rows (comma separated lines) of the table of eType.
	/// </summary>
	public void Initialize( FacilityType eType, string[] rows )
	{
		m_pItemList.Clear();
		for( int i = 0; i < rows.Length; i++ ){
			string[] data = rows[i].Split( ',' );
			if( eType == FacilityType.Fortress ){
				FortressUnlockItem pItem = new FortressUnlockItem();
				pItem.Initialize( data );
				m_pItemList.Add( pItem );
			} else if( eType == FacilityType.Inn ){
				InnUnlockItem pItem = new InnUnlockItem();
				pItem.Initialize( data );
				m_pItemList.Add( pItem );
			} else if( eType == FacilityType.MagicLabo ){
				MagicLaboUnlockItem pItem = new MagicLaboUnlockItem();
				pItem.Initialize( data );
				m_pItemList.Add( pItem );
			}
		}
	}

	public int GetItemNum()
	{
		return m_pItemList.Count;
	}

	/// <summary>
	/// The fortress row of a facility type; null when the table has none.
	/// </summary>
	public FortressUnlockItem GetFortressUnlockItem( FacilityType eType )
	{
		for( int i = 0; i < m_pItemList.Count; i++ ){
			FortressUnlockItem pItem = m_pItemList[i] as FortressUnlockItem;
			if( pItem != null && pItem.GetFacilityType() == eType ){
				return pItem;
			}
		}
		return null;
	}

	/// <summary>
	/// null when the row is not an inn row.
	/// </summary>
	public InnUnlockItem GetInnUnlockItem( int index )
	{
		return m_pItemList[index] as InnUnlockItem;
	}

	/// <summary>
	/// null when the row is not a magic lab row.
	/// </summary>
	public MagicLaboUnlockItem GetMagicLaboUnlockItem( int index )
	{
		return m_pItemList[index] as MagicLaboUnlockItem;
	}
}
