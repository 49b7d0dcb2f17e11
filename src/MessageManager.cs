using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of the language in use, read from data/message/&lt;LanguageType&gt; (a JSON object of
/// message key to text). A key is a Msg name or a key written in another data file.
/// </summary>
public class MessageManager
{
	private static MessageManager s_pInstance;

	private LanguageType m_eLanguage;
	private Dictionary<string, string> m_pTextList = new Dictionary<string, string>();

	public static MessageManager Instance
	{
		get
		{
			if( s_pInstance == null )
			{
				s_pInstance = new MessageManager();
			}
			return s_pInstance;
		}
	}

	/// <summary>
	/// Loads the texts of the given language, replacing those of the last one.
	/// </summary>
	public void Initialize( LanguageType eLanguage )
	{
		m_eLanguage = eLanguage;
		TextAsset pText = (TextAsset)Resources.Load( "data/message/" + eLanguage.ToString() );
		m_pTextList = JsonMapper.ToObject<Dictionary<string, string>>( pText.text );
	}

	public string GetText( Msg eID, params object[] args )
	{
		return GetText( eID.ToString(), args );
	}

	/// <summary>
	/// The text of the key, with {0}, {1}… replaced by the arguments. A key with no text gives
	/// the key itself.
	/// </summary>
	public string GetText( string strKey, params object[] args )
	{
		string strText;
		if( !m_pTextList.TryGetValue( strKey, out strText ) )
		{
			return strKey;
		}
		return args.Length > 0 ? string.Format( strText, args ) : strText;
	}

	/// <summary>
	/// The language of the texts.
	/// </summary>
	public LanguageType GetLanguageType()
	{
		return m_eLanguage;
	}

	/// <summary>
	/// The Msg named by the key; Msg.Max when no Msg has that name.
	/// </summary>
	public Msg GetTextID( string strKey )
	{
		Msg eID;
		if( !Enum.TryParse( strKey, out eID ) )
		{
			return Msg.Max;
		}
		return eID;
	}
}
