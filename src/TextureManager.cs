using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// キャラクターテクスチャー管理: keeps the character textures loaded once per path, so the
/// characters of one type and colour share one texture.
/// </summary>
public class TextureManager : MonoBehaviour
{
	private Dictionary<string, Texture>	m_pTextureList = new Dictionary<string, Texture>();

	/// <summary>
	/// Drops every texture held; the next request loads it again.
	/// </summary>
	public void Initialize()
	{
		m_pTextureList.Clear();
	}

	public Texture GetTexture(string strPath)
	{
		Texture pTex;
		if(!m_pTextureList.TryGetValue(strPath, out pTex))
		{
			pTex = (Texture)Resources.Load(strPath, typeof(Texture2D));
			m_pTextureList.Add(strPath, pTex);
		}
		return pTex;
	}
}
