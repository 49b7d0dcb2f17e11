using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>The game as the player starts it, against the server stand-in on a free loopback port,
/// each in a folder of its own.</summary>
public sealed class GameRun : IDisposable
{
	public readonly string Folder;
	public readonly int Port;
	public readonly List<string> Log = new List<string>();
	Process m_pServer;

	public GameRun() : this(Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"))) { }

	/// <summary>A run on the folder of an earlier one: the same device data and server data.</summary>
	public GameRun(string folder)
	{
		Folder = folder;
		Directory.CreateDirectory(folder);
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + Port);
		Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(folder, "userdata"));
		Engine.Reset();
		UnityEngine.Debug.Logged += Log.Add;
		Player.RegisterScenes();
	}

	public void Start() { Engine.LoadScene("Load"); }

	/// <summary>Aria, signed up and at the base once (past the tutorial, her base synced); then the
	/// server's data is changed as given and the game started again on her device: the run at the
	/// title.</summary>
	public static GameRun WithServerData(Action<LitJson.JsonData> edit)
	{
		string folder;
		using (GameRun first = new GameRun())
		{
			first.StartServer();
			first.Start();
			first.SignUp("Aria");
			first.EnterBase();
			first.Do("frames 330");
			folder = first.Folder;
		}
		string path = Path.Combine(folder, "server.json");
		LitJson.JsonData root = LitJson.JsonMapper.ToObject(File.ReadAllText(path));
		edit(root);
		File.WriteAllText(path, root.ToJson());
		GameRun run = new GameRun(folder);
		run.StartServer();
		run.Start();
		run.Do("frames 400");
		return run;
	}

	/// <summary>Another device on the same server ("userdata" is the first): the game is closed and
	/// starts again with that device's data.</summary>
	public void Device(string name)
	{
		Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(Folder, name));
		Engine.Reset();
		Start();
	}

	public void StartServer()
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", typeof(GameServer.Program).Assembly.Location + " " + Port)
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		psi.Environment["GAME_SERVER_DATA"] = Path.Combine(Folder, "server.json");
		m_pServer = Process.Start(psi);
		// The server says so when it listens.
		m_pServer.StandardOutput.ReadLine();
	}

	public void StopServer()
	{
		if (m_pServer == null) return;
		m_pServer.Kill();
		m_pServer.WaitForExit();
		m_pServer = null;
	}

	/// <summary>Player commands, as typed at the start.</summary>
	public void Do(params string[] commands)
	{
		foreach (string c in commands) Player.Run(c);
	}

	public string Show(string path) { return Player.Show(path); }

	/// <summary>The battle scene's manager.</summary>
	public static BattleManager Battle() { return GameObject.Find("BattleProcObj").GetComponent<BattleManager>(); }

	/// <summary>Frames, the given number at a time, until the battle shows its result (20000 at most).</summary>
	public void UntilResult(int step)
	{
		for (int frames = 0; !Battle().IsResult() && frames < 20000; frames += step) Do("frames " + step);
	}

	public int Count(string text) { return Log.Count(l => l.Contains(text)); }

	/// <summary>A new player, from the title's terms to the base, with the name given.</summary>
	public void SignUp(string name)
	{
		Do("frames 400",
			"send TitleManager PolicyBtn UI/Camera/Anchor/UserPolicy/PolicyPage/YesBtn",
			"send TitleManager PolicyBtn UI/Camera/Anchor/UserPolicy/CheckPage/SelectBtn/YesBtn",
			"frames 200",
			"send UI/Camera/Anchor/DialogBox(Clone) OnEnglishButtonClick",
			"frames 30");
		EnterName(name);
		Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 400");
	}

	public void EnterName(string name)
	{
		Do("send TitleManager ClickNameWindow", "type " + name, "send TitleManager SetNameBtn", "frames 30");
	}

	/// <summary>From the title to the base for a player whose save data has the tutorial done (the
	/// tutorial is a part of its own) and holds the facilities given besides; the login reward and
	/// the first notice are closed.</summary>
	public void EnterBase(params FacilitySaveItem[] facilities)
	{
		PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
		save.SetTutorialIndex(10);
		save.SetTutorialIndex(Tutorial.Start03, 0);
		// The magic labo's own tutorial (Recovery) read as well.
		save.SetTutorialIndex(Tutorial.Recovery, 1);
		GlobalVariable.Instance.GetFactoryList().AddRange(facilities);
		ToBase();
	}

	/// <summary>A new facility of the type on the ground at column x, as save data holds it.</summary>
	public static FacilitySaveItem Facility(int x, FacilityType type)
	{
		return new FacilitySaveItem(new FacilityBlockPos(x, 0), "{\"Ver\":1,\"Hp\":0,\"Lv\":0,\"Type\":" + (int)type + ",\"Date\":\"0\",\"Make\":0}");
	}

	/// <summary>From the title to the base, the login reward and the first notice closed.</summary>
	public void ToBase()
	{
		Do("send TitleManager OnStartButtonClick", "frames 300",
			"send UI/Camera/Anchor/LoginRewardMenu OnClickCloseButton", "frames 30",
			"send UI/Camera/Anchor/InfoWebViewMenu OnCloseButtonClick", "frames 30");
	}

	/// <summary>The screen point over the same cell of the map as (x, y) was when the map's first
	/// column stood at world x 0: the map's middle column stands there now.</summary>
	public static string At(float x, float y)
	{
		Vector3 w = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0f));
		w.x -= MapManager.Instance.GetWorldBlockWidthNum() / 2 * MapManager.Instance.GetBlockWidth();
		Vector3 p = Camera.main.WorldToScreenPoint(w);
		return p.x + " " + p.y;
	}

	public void Dispose()
	{
		StopServer();
		UnityEngine.Debug.Logged -= Log.Add;
	}
}
