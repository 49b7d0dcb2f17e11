using System.Collections.Generic;

/// <summary>
/// 当たり判定管理: the models (characters, facilities) that take part in the battle's hit
/// checks. A model is added when it enters the battle and removed one by one or all at once;
/// Process drops each frame the models that were destroyed or have died, and has each character
/// hit the facility it reaches that its AI targets: one on its floor, from the block before it
/// to the block after it.
/// </summary>
public class CollisionManager
{
	private static CollisionManager	instance;

	private List<ModelBase>			m_pCollisionList = new List<ModelBase>();

	public static CollisionManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new CollisionManager();
			}
			return instance;
		}
	}

	public void AddCollision(ModelBase pModel)
	{
		if(!m_pCollisionList.Contains(pModel))
		{
			m_pCollisionList.Add(pModel);
		}
	}

	public void RemoveCollision(ModelBase pModel)
	{
		m_pCollisionList.Remove(pModel);
	}

	/// <summary>
	/// Removes every collision.
	/// </summary>
	public void RemoveCollision()
	{
		m_pCollisionList.Clear();
	}

	public void Process()
	{
		for(int i = m_pCollisionList.Count - 1; i >= 0; i--)
		{
			ModelBase pModel = m_pCollisionList[i];
			CharaBaseClass pChara = pModel as CharaBaseClass;
			if(!pModel || (pChara != null && pChara.IsDead()))
			{
				m_pCollisionList.RemoveAt(i);
				continue;
			}
			if(pChara != null)
			{
				_HitFacility(pChara);
			}
		}
	}

	private void _HitFacility(CharaBaseClass pChara)
	{
		MapManager pMapMng = MapManager.Instance;
		CharaThinkBase pThink = pChara.GetComponent<CharaThinkBase>();
		FacilityBlockPos pos = pChara.GetBlockPos();
		for(int i = 0; i < pMapMng.GetFacilityDataCount(); i++)
		{
			FacilityBaseClass pFacility = pMapMng.GetFacilityData(i);
			if(pFacility == null || pFacility.IsDead() || pFacility.IsBlockObject() || pFacility.GetGroupMask() == pChara.GetGroupMask() || !pThink.IsTargetFacility(pFacility.GetFacilityType()))
			{
				continue;
			}
			FacilityBlockPos fpos = pFacility.GetBlockPos();
			FacilityItem pItem = FacilityItemManager.Instance.GetItem(pFacility.GetFacilityType());
			int iSize = pItem == null ? 1 : pItem.GetBlockSize();
			if(fpos.y == pos.y && fpos.x - 1 <= pos.x && pos.x <= fpos.x + iSize)
			{
				pChara.Attack(pFacility);
				return;
			}
		}
		pChara.Attack(null);
	}
}
