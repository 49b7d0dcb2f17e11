/*
 * Round-trips a player save through JSON, then checks NetworkManager's server traffic and
 * AssetBundleManager's retries against local HttpListener servers, and MessageManager's filled
 * texts. The HTTP tests point the game at a loopback address through the process-wide GAME_SERVER
 * environment variable, set after Engine.Reset. Because that variable and the engine are shared,
 * parallel test runs are switched off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The save data's JSON form, the server traffic's encoding and the message texts, through the
// project's own classes.
public class SaveAndNetworkTests
{
	[Fact]
	public void PlayerSaveDataGoesToJsonAndBack()
	{
		Engine.Reset();
		PlayerSaveData save = new PlayerSaveData();
		save.SetPlayerName("Aria");
		save.sGold = new NumberInfo(1200, 5000);
		save.iCrystal = 30;
		save.pStorageData.Add(new StorageSaveItem(FacilityType.GoldTank, 2, DateTime.MinValue, false, MonumentType.None, new DateTime(2026, 1, 2)));
		save.SetAchievementProgress(3, 7);

		// The save goes to a JSON string and back, so every assertion below checks a field that
		// survived both directions.
		PlayerSaveData back = JsonMapper.ToObject<PlayerSaveData>(JsonMapper.ToJson(save));

		Assert.Equal("Aria", back.GetPlayerName());
		Assert.Equal(1200, back.sGold.GetValue());
		Assert.Equal(5000, back.sGold.GetMaxValue());
		Assert.Equal(30, back.iCrystal);
		Assert.Equal(350, back.iFreeCrystal);
		Assert.Equal(7, back.GetAchievementProgress(3));
		StorageSaveItem item = Assert.Single(back.pStorageData);
		Assert.Equal(FacilityType.GoldTank, item.GetFacilityType());
		Assert.Equal(new DateTime(2026, 1, 2), item.GetTime());
	}

	/// <summary>The address of a loopback port that no one listens on.</summary>
	static string FreeUrl()
	{
		// Port 0 lets the system pick a free port; stopping the listener leaves that port closed,
		// which is what the down-server test needs.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "http://127.0.0.1:" + port + "/";
	}

	/// <summary>A one-request server on a free loopback port that keeps the form it was sent.</summary>
	sealed class OneShotServer : IDisposable
	{
		readonly HttpListener m_pListener = new HttpListener();
		public Dictionary<string, string> Form = new Dictionary<string, string>();
		public string Url;

		public OneShotServer(string answer)
		{
			Url = FreeUrl();
			m_pListener.Prefixes.Add(Url);
			m_pListener.Start();
			// The callback is armed once, so this server answers a single request. Form is filled
			// before the answer is written, so a caller that has read the answer finds it
			// complete.
			m_pListener.BeginGetContext(ar =>
			{
				HttpListenerContext ctx = m_pListener.EndGetContext(ar);
				string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
				foreach (string pair in body.Split('&'))
				{
					// Each name=value pair is URL-decoded into Form; a repeated name keeps its
					// last value.
					string[] kv = pair.Split('=');
					Form[HttpUtility.UrlDecode(kv[0])] = HttpUtility.UrlDecode(kv[1]);
				}
				byte[] b = Encoding.UTF8.GetBytes(answer);
				ctx.Response.OutputStream.Write(b, 0, b.Length);
				ctx.Response.Close();
			}, null);
		}

		public void Dispose() { m_pListener.Close(); }
	}

	static NetworkManager MakeNetworkManager(string server)
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_SERVER", server);
		return new GameObject("NetworkManager").AddComponent<NetworkManager>();
	}

	[Fact]
	public void ConnectSendsTheDataEncryptedAndReadsTheAnswer()
	{
		using (OneShotServer server = new OneShotServer("{\"code\":\"0000\",\"result\":\"ok\"}"))
		{
			NetworkManager net = MakeNetworkManager(server.Url);
			ConnectionInfo info = net.Connect("login", "u-1", "s-2", "{\"language\":1}");

			// IsEnd is already true when Connect returns, so Connect waits for the answer.
			Assert.True(info.IsEnd());
			Assert.False(info.IsError());
			ResultBase result = new ResultBase();
			result.LoadFromJsonString(info.GetDownloadText());
			Assert.Equal("0000", result.code);

			Assert.Equal("u-1", server.Form["uid"]);
			Assert.Equal("s-2", server.Form["sid"]);
			Assert.Equal("0", server.Form["comp"]);
			// The data field is sent encoded, and DecodeDecrypt on the same manager turns it back
			// into the original JSON.
			Assert.NotEqual("{\"language\":1}", server.Form["data"]);
			Assert.Equal("{\"language\":1}", net.DecodeDecrypt(server.Form["data"]));
		}
	}

	[Fact]
	public void ConnectZipsDataOverFiveHundredTwelveCharacters()
	{
		// The payload is 11 + 600 + 2 = 613 characters, above the 512 limit, so comp becomes "1".
		string data = "{\"player\":\"" + new string('x', 600) + "\"}";
		using (OneShotServer server = new OneShotServer("{\"code\":\"0000\"}"))
		{
			NetworkManager net = MakeNetworkManager(server.Url);
			// With a null sid, no sid field is posted at all.
			net.Connect("status_sync", "u-1", null, data);

			Assert.Equal("1", server.Form["comp"]);
			Assert.False(server.Form.ContainsKey("sid"));
			// After decrypting, the bytes are a gzip stream, which SharpZipLib unpacks back to the
			// original text.
			byte[] zipped = net.DecodeDecryptToMemory(server.Form["data"]);
			using (GZipInputStream gz = new GZipInputStream(new MemoryStream(zipped)))
			{
				Assert.Equal(data, new StreamReader(gz, Encoding.UTF8).ReadToEnd());
			}
		}
	}

	[Fact]
	public void ConnectReportsAServerThatIsDownAsAnError()
	{
		NetworkManager net = MakeNetworkManager(FreeUrl());

		// Nobody listens on this port, so the failure is reported in the download text with code
		// "0001".
		ConnectionInfo info = net.Connect("login", "u-1", null, "{}");

		Assert.True(info.IsEnd());
		Assert.True(info.IsError());
		ResultBase result = new ResultBase();
		result.LoadFromJsonString(info.GetDownloadText());
		Assert.Equal("0001", result.code);
	}

	/// <summary>A server on a free loopback port that has no file: it answers 404 and keeps the paths asked.</summary>
	sealed class MissingFileServer : IDisposable
	{
		readonly HttpListener m_pListener = new HttpListener();
		public List<string> Paths = new List<string>();
		public string Url;

		public MissingFileServer()
		{
			Url = FreeUrl();
			m_pListener.Prefixes.Add(Url);
			m_pListener.Start();
			Next();
		}

		void Next()
		{
			m_pListener.BeginGetContext(ar =>
			{
				HttpListenerContext ctx = m_pListener.EndGetContext(ar);
				// Requests are handled on listener threads while the load callbacks read Paths, so
				// additions are locked.
				lock (Paths) Paths.Add(Path.GetFileName(ctx.Request.Url.AbsolutePath));
				ctx.Response.StatusCode = 404;
				ctx.Response.Close();
				// Re-arming after each reply lets this server answer every retry, unlike
				// OneShotServer.
				Next();
			}, null);
		}

		public void Dispose() { m_pListener.Close(); }
	}

	[Fact]
	public void ABannerThatFailsToLoadIsAskedFourTimesBeforeTheNextBannerIsAsked()
	{
		using (MissingFileServer server = new MissingFileServer())
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
			AssetBundleManager assets = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			List<string> calls = new List<string>();
			foreach (string name in new[] { "a", "b" })
			{
				// Each callback records the name, whether data came back null, and how many
				// requests the server had seen. For example, "a null after 4" means a failed after
				// four requests, before any request for b.
				assets.LoadData(name, name, null, 1, false, (obj, data) => calls.Add(name + (data == null ? " null" : "") + " after " + server.Paths.Count));
			}
			// Thirty frames leave the retries enough time to run.
			for (int i = 0; i < 30; i++) Engine.Frame();

			Assert.Equal(new[] { "a null after 4", "b null after 8" }, calls);
			// Only the first letter of each requested file name is compared.
			Assert.Equal(new[] { "a", "a", "a", "a", "b", "b", "b", "b" }, server.Paths.Select(p => p.Substring(0, 1)));
		}
	}

	[Fact]
	public void MessageManagerFillsArgumentsIntoTheLanguagesText()
	{
		MessageManager msg = MessageManager.Instance;
		msg.Initialize(LanguageType.English);
		Assert.Equal("Buy a shield for 30 crystals?", msg.GetText(Msg.DLG_ADD_SHIELD_MSG, 30));
		Assert.Equal("Convert A and B into C?", msg.GetText("DLG_ALCHEMY_CONVERT_MSG", "A", "B", "C"));
		// An unknown key comes back as the key itself, and GetTextID maps it to Msg.Max.
		Assert.Equal("NO_SUCH_KEY", msg.GetText("NO_SUCH_KEY"));
		Assert.Equal(Msg.DLG_ADD_SHIELD_MSG, msg.GetTextID("DLG_ADD_SHIELD_MSG"));
		Assert.Equal(Msg.Max, msg.GetTextID("NO_SUCH_KEY"));
	}
}
