/*
 * Loads one Resources asset asynchronously inside a coroutine and records when it is done. When
 * built with a facility type, it also configures the loaded prefab's FacilityBaseClass and
 * registers it in MapManager's facility cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class ResourcesLoadInfo
{
	private FacilityType m_eType;
	private int m_iLevel;

	private bool m_bLoad;

	public ResourcesLoadInfo()
	{
		m_eType = FacilityType.None;
		m_iLevel = 0;
		m_bLoad = false;
	}

	public ResourcesLoadInfo(FacilityType eType,int iLevel)
	{
		m_eType = eType;
		m_iLevel = iLevel;
		m_bLoad = false;
	}

	public IEnumerator Load(string path)
	{
		ResourceRequest resReq = Resources.LoadAsync(path);
		while (!resReq.isDone)
		{
			yield return 0;
		}
		
		// Only the facility constructor sets a type, so loaders built with the default constructor
		// just mark completion.
		if(m_eType != FacilityType.None)
		{
			GameObject loadObj = resReq.asset as GameObject;
			loadObj.SetActive(false);
			FacilityBaseClass facilityBase = loadObj.GetComponent<FacilityBaseClass>();

			facilityBase.SetFacilityType(m_eType);
			facilityBase.SetLevel(m_iLevel);

			MapManager.Instance.AddCacheFacility(facilityBase);
		}
		
		m_bLoad = true;
		
		Debug.Log("Load Finish!!");
	}

	public bool IsLoad()
	{
		return m_bLoad;
	}
}
