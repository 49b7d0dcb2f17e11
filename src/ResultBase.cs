using System.Reflection;

/// <summary>
/// サーバー応答の基底. code "0000" is success; result is the server's word. A subclass with
/// more fields either copies them in its own _LoadFromJsonString or leaves it to this one.
/// </summary>
public class ResultBase
{
	public string	code;
	public string	result;
	/// <summary>The reply's JSON text, read by _LoadFromJsonString.</summary>
	protected string	data;

	public void LoadFromJsonString( string str )
	{
		data = str;
		_LoadFromJsonString();
	}

	/// <summary>
	/// Parses data into a new object of this class through JsonMapper and copies every public
	/// field across.
	/// </summary>
	protected virtual void _LoadFromJsonString()
	{
		object pData = typeof( JsonMapper ).GetMethod( "ToObject" ).MakeGenericMethod( GetType() ).Invoke( null, new object[] { data } );
		foreach( FieldInfo pField in GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) )
		{
			pField.SetValue( this, pField.GetValue( pData ) );
		}
	}
}
