using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エフェクト管理: makes an effect by EffectType from the prefab path EffectLoadManager names,
/// updates the live effects each frame and destroys the ended ones, or all of them at once.
/// </summary>
public class EffectManager
{
	private static EffectManager	instance;

	private List<EffectBaseClass>	m_pEffectList = new List<EffectBaseClass>();

	public static EffectManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new EffectManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// bAutoDestroy: a one-shot effect that goes once played. bOption is false at every call.
	/// strAddPath picks the variant of the prefab (e.g. "03").
	/// </summary>
	public EffectBaseClass CreateEffect(EffectType eType, Vector3 vPos, bool bAutoDestroy, bool bOption = false, string strAddPath = "")
	{
		string strPath = EffectLoadManager.Instance.GetEffectPath(eType, strAddPath);
		GameObject pObj = (GameObject)Object.Instantiate(ResourcesLoadManager.Load(strPath));
		pObj.name = eType.ToString();
		pObj.transform.position = vPos;

		EffectBaseClass pEffect = pObj.GetComponent<EffectBaseClass>();
		pEffect.Initialize(eType, bAutoDestroy);
		m_pEffectList.Add(pEffect);
		return pEffect;
	}

	/// <summary>
	/// Runs every live effect for one frame and destroys those that ended.
	/// An effect whose object is already gone (a scene change) is dropped.
	/// </summary>
	public void UpdateEffect()
	{
		for(int i = m_pEffectList.Count - 1; i >= 0; i--)
		{
			EffectBaseClass pEffect = m_pEffectList[i];
			if(!pEffect)
			{
				m_pEffectList.RemoveAt(i);
			}
			else if(pEffect.UpdateEffect())
			{
				Object.Destroy(pEffect.gameObject);
				m_pEffectList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Destroys every effect.
	/// </summary>
	public void ReleaseEffect()
	{
		for(int i = 0; i < m_pEffectList.Count; i++)
		{
			if(m_pEffectList[i])
			{
				Object.Destroy(m_pEffectList[i].gameObject);
			}
		}
		m_pEffectList.Clear();
	}
}
