using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows the base's workers (the maids) so a touch on one of them is told from a touch on a
/// facility, and which of them walk about free to be picked up.
/// </summary>
public class DdmrManager : MonoBehaviour
{
	private List<maid>	m_pWorkerList;

	public void Initialize( List<maid> pWorkerList )
	{
		m_pWorkerList = pWorkerList;
	}

	/// <summary>The touched object is one of the workers.</summary>
	public bool CheckTouchObject( GameObject pObj )
	{
		foreach( maid p in m_pWorkerList ){
			if( p.gameObject == pObj ) return true;
		}
		return false;
	}

	/// <summary>The touched object is a worker with no facility to work on.</summary>
	public bool GetFreeWalkMaid( GameObject pObj )
	{
		foreach( maid p in m_pWorkerList ){
			if( p.gameObject == pObj && p.GetAttackObj() == null ) return true;
		}
		return false;
	}
}
