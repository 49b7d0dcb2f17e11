//---------------------------------------------------
//	更新：2012/09/26
//	拡張：プレイヤーシステムデータクラス
//---------------------------------------------------
using UnityEngine;
using LitJson;

/*---------------------------------------------------
	プレイヤーシステムデータクラス
---------------------------------------------------*/
public class PlayerSystemData { 
	/// <summary>
	/// One-shot in-memory GUID: GetGUID returns it once and clears it, and later calls read the
	/// keychain instead.
	/// </summary>
	public string			globalID;	//グローバルID
	/// <summary>
	/// Holds the encrypted form of the user ID; GetUserID and SetUserID do the conversion.
	/// </summary>
	public string			userID;		// ユーザーID
	public string			accountID;	// アカウントID
	public string			playerUserID;
	public int				policyFlag;	// 利用規約フラグ
	public int				bgmVolume;	// BGM音量
	public int				seVolume;	// SE音量
	public int				langID;		// 言語ｉｄ
	public int				Language;	// 言語
	public int				showInfo;	// 情報表示フラグ
	public int				fbFlag;		//fb flag
	public string			signed_data;
	public string			signature;
	
	public PlayerSystemData() { _PlayerSystemData(); }
	public PlayerSystemData(bool bShowInfo){ _PlayerSystemData(bShowInfo); }

	/// <summary>
	/// Shared by both constructors; the parameterless one passes true, so showInfo starts as 1
	/// unless false is given.
	/// </summary>
	private void _PlayerSystemData(bool bShowInfo = true)
	{
		globalID			= string.Empty;;
		userID				= string.Empty;;
		accountID			= string.Empty;;
		playerUserID		= string.Empty;;
		policyFlag 			= 0;
		bgmVolume 			= 100;
		seVolume 			= 100;
		// The initial langID comes from CurrentLanguage(), while UpdateLanguage uses
		// GetContryCodeString(); th selects Thai and any other result selects English.
		if( SystemInfoObject.CurrentLanguage() == "th" ){
			langID			= (int)LANGUAGE_CODE.TH;
		}
		else{
			langID			= (int)LANGUAGE_CODE.EN;
		}
		
		Language			= (int)LanguageType.NONE;
		showInfo 			= bShowInfo == true ? 1 : 0;
		fbFlag 				= 0;
		signed_data = string.Empty;
		signature = string.Empty;
	}

	// グローバルID
	public string GetGUID()
	{
		string idStr = string.Empty;
		if( globalID != string.Empty ){
			idStr	= globalID;
			globalID = string.Empty;
			return(  idStr );
		}
		
		// Keychain read failures and decryption errors are swallowed, leaving an empty string as
		// the result.
		try{
			idStr = NetworkManager.Instance.DecodeDecrypt( LocalStorage.GetKeyChainItem( "userGUID" ) );
		}catch{
		}
		
DebugLog.Log("LOAD GUID" );
		return(  idStr );
	}
	public void SetGUID( string id )
	{
		DebugLog.Log("SAVE GUID" );
		// Writes only the encrypted keychain entry and leaves globalID untouched, so the next
		// GetGUID reads this value back unless globalID was filled first.
		LocalStorage.SetKeyChainItem( "userGUID",	NetworkManager.Instance.EncryptEncode( id ), "HF" );
	}	

	/**
	*@brief	ユーザーIDを取得
	*@return ユーザーIDを返す。
	*/
	public string GetUserID()
	{
		string		str = string.Empty;
		// An empty or null stored value, or a failed decrypt, returns empty rather than throwing.
		if( userID == string.Empty || userID == null ){
			return(	string.Empty );
		}
		
		try{
			str = NetworkManager.Instance.DecodeDecrypt( userID );
		}catch{
			return(	string.Empty );
		}

		return(  str );
	}
	
	/**
	*@brief	ユーザーIDを設定
	*@param		string			id		ユーザーID
	*/
	public void SetUserID( string id )
	{
		userID = NetworkManager.Instance.EncryptEncode( id );
	}

	public string GetPlayerID()
	{
		if( playerUserID == string.Empty || playerUserID == null ){
			return(	string.Empty );
		}
		// Unlike userID, this value is kept as plain text.
		return(	playerUserID );
	}
	public void SetPlayerID( string id )
	{
		playerUserID = id;
	}
	
	
	/**
	*@brief	言語のidを更新する(シリアライズしたくないので、毎回呼ぶことにしました)
	*/
	public void UpdateLanguage()
	{
		if( SystemInfoObject.GetContryCodeString() == "th" ){
			langID			= (int)LANGUAGE_CODE.TH;
		}
		else{
			langID			= (int)LANGUAGE_CODE.EN;
		}
	}
	
	/**
	*@brief	指定されている言語を取得
	*@return アプリケーションの言語を返す。
	*/
	public LanguageType GetLanguage()
	{
		// NONE is resolved lazily from langID, and the result is saved back into Language. EN maps
		// to Japanese as written here. Any other langID leaves the value at NONE.
		if( Language == (int)LanguageType.NONE ){
			if( langID == (int)LANGUAGE_CODE.EN ){
				Language = (int)LanguageType.Japanese;
			}
			else if( langID == (int)LANGUAGE_CODE.TH ){
				Language = (int)LanguageType.Thai;
			}
		}
		return( (LanguageType)Language );
	}
	
	/**
	*@brief	言語を設定
	*@param		LanguageType			eLangType		言語
	*/
	public void SetLanguage( LanguageType eLangType )
	{
		Language = (int)eLangType;
	}
	
	/**
	*@brief	署名データを設定
	*/
	public void SetSignedData( string str ){ signed_data = str;}
	public string GetSignedData(){
		// A null value comes back as an empty string; GetSignature does the same.
		if( signed_data == null ){
		   	return( string.Empty );	
		}
		return( signed_data );
	}
	
	public void SetSignature( string str ) { signature = str;}
	public string GetSignature(){
		if( signature == null ){
		   	return( string.Empty );	
		}
		return( signature );
	}

	/*---------------------------------------------------
		キーチェインのクラス
	---------------------------------------------------*/
	private class GuidKeychain {
		public string		userID;
		public string		userGUID;

		public GuidKeychain(){}
	}
}
