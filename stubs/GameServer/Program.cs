// Stand-in for the game's server, not the real one: a plain HTTP server on 127.0.0.1 that answers
// the APIs the game posts to (/apiendpoint/<name>), /actualtime.cgi and /asset/ paths, keeping the
// players in a JSON file. The port is the first argument, else GAME_SERVER_PORT, else 8642.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
	public static class Program
	{
		public static void Main( string[] args )
		{
			string strPort = args.Length > 0 ? args[ 0 ] : Environment.GetEnvironmentVariable( "GAME_SERVER_PORT" );
			if( string.IsNullOrEmpty( strPort ) ) strPort = "8642";
			string strData = Environment.GetEnvironmentVariable( "GAME_SERVER_DATA" );
			if( string.IsNullOrEmpty( strData ) ) strData = "serverdata.json";

			Api pApi = new Api( new Store( strData ) );
			HttpListener pListener = new HttpListener();
			pListener.Prefixes.Add( "http://127.0.0.1:" + strPort + "/" );
			pListener.Start();
			Console.WriteLine( "GameServer on 127.0.0.1:" + strPort + ", data " + strData );

			while( true )
			{
				HttpListenerContext pContext = pListener.GetContext();
				string strPath = pContext.Request.Url.AbsolutePath;
				string strReply = "";
				int iStatus = 200;
				string strLog;
				try
				{
					if( strPath.StartsWith( "/apiendpoint/" ) )
					{
						string strName = strPath.Substring( "/apiendpoint/".Length );
						string strBody = new StreamReader( pContext.Request.InputStream, Encoding.UTF8 ).ReadToEnd();
						LitJson.JsonData pReply = pApi.Answer( strName, strBody );
						strReply = pReply.ToJson();
						strLog = strName + " " + pReply[ "code" ];
					}
					else if( strPath == "/actualtime.cgi" )
					{
						// 1970年からのマイクロ秒, as LoginRewardManager reads it from time="…"
						long lMicro = ( DateTime.UtcNow - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).Ticks / 10;
						strReply = "<timestamp time=\"" + lMicro + "\"/>";
						strLog = strPath;
					}
					else if( strPath.StartsWith( "/asset/" ) )
					{
						// 画像やバンドルはファイルに無いので空を返す
						strLog = strPath;
					}
					else
					{
						iStatus = 404;
						strLog = strPath + " 404";
					}
				}
				catch( Exception e )
				{
					iStatus = 500;
					strReply = e.Message;
					strLog = strPath + " 500 " + e.Message;
				}
				Console.WriteLine( strLog );
				byte[] pBytes = Encoding.UTF8.GetBytes( strReply );
				pContext.Response.StatusCode = iStatus;
				pContext.Response.ContentLength64 = pBytes.Length;
				pContext.Response.OutputStream.Write( pBytes, 0, pBytes.Length );
				pContext.Response.Close();
			}
		}
	}
}
