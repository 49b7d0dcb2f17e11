/*
 * Serializable value that bundles a think state, a block position and an integer time.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

[Serializable]
public struct _ACTION_VALUE_ {
	public CharaThinkState		m_eParam;
	public FacilityBlockPos		m_sPos;
	public int					m_iTime;
}
