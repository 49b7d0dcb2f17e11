using UnityEngine;
using System;

/// <summary>
/// モニュメント. Holds its kind, shown by the ball on top, and the end of its effect.
/// </summary>
public class MonumentClass : FacilityBaseClass
{
	private class MonumentSaveData : FacilityBaseSaveData
	{
		public int		iMonumentType;
		public string	sEndTime;
	}

	MonumentType	m_eMonumentType;	// モニュメントの種類
	DateTime		m_tEndTime;			// 効果終了日時

	public override string ToJsonString()
	{
		MonumentSaveData pData = new MonumentSaveData();
		_SaveBase( pData );
		pData.iMonumentType = (int)m_eMonumentType;
		pData.sEndTime = m_tEndTime.ToBinary().ToString();
		return JsonMapper.ToJson( pData );
	}

	public override void LoadFromJsonString( string data )
	{
		MonumentSaveData pData = JsonMapper.ToObject<MonumentSaveData>( data );
		if( _LoadBase( pData ) ){
			m_eMonumentType = (MonumentType)pData.iMonumentType;
			m_tEndTime = DateTime.FromBinary( long.Parse( pData.sEndTime ) );
			SetMonumentBall();
		}
	}

	public override bool IsStorageType()
	{
		return true;
	}

	public MonumentType GetMonumentType()
	{
		return m_eMonumentType;
	}

	public void SetMonumentType( MonumentType eType )
	{
		m_eMonumentType = eType;
	}

	/// <summary>
	/// Shows the kind's icon on the ball.
	/// </summary>
	public void SetMonumentBall()
	{
		GameObject pBall = transform.FindChild( "offset/ball" ).gameObject;
		pBall.GetComponent<MeshRenderer>().material.mainTexture = (Texture)Resources.Load( "design/UI/ShopIcon/" + MonumentManager.Instance.GetIconFile( m_eMonumentType ) );
	}

	/// <summary>
	/// The effect starts now and lasts the kind's time.
	/// </summary>
	public void SetEndTime()
	{
		m_tEndTime = GlobalVariable.Instance.GetNowTime().Add( MonumentManager.Instance.GetMonumentInfo( m_eMonumentType ).GetTime() );
	}

	public void SetEndTime( DateTime tTime )
	{
		m_tEndTime = tTime;
	}

	public bool IsEndTime()
	{
		return m_tEndTime < GlobalVariable.Instance.GetNowTime();
	}

	/// <summary>
	/// Kept in storage as the effect end.
	/// </summary>
	public override DateTime GetEndEffectTime()
	{
		return m_tEndTime;
	}
}
