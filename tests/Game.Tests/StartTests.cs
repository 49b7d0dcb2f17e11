/*
 * Covers the game's start from a player's side: boot handing over to the title, sign-up, login
 * with a stored id, retries while the server is down, and the name rules. Runs that need an
 * existing player call SignedUp. It signs Aria up in one GameRun and returns its Folder, and a new
 * GameRun opened on that folder starts from the same saved data and server file.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The start as a player makes it: boot, sign-up, login and the server being down, then the
// rules these rest on.
public class StartTests
{
	[Fact]
	public void BootFadesTheLogoThenHandsOverToTheTitle()
	{
		using (GameRun run = new GameRun())
		{
			run.Start();
			// Load is still showing at 30 frames, and the title has taken over by 230.
			run.Do("frames 30");
			Assert.Equal("Load", Engine.LoadedScene);
			run.Do("frames 200");
			Assert.Equal("Title", Engine.LoadedScene);
		}
	}

	[Fact]
	public void ANewPlayerSignsUpAndReachesTheBase()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.SignUp("Aria");
			Assert.Contains("\"Aria\"", run.Show("UI/Camera/Anchor/NameWindow"));
			// The first player to sign up gets user ID 1.
			Assert.Contains("User ID: 1", run.Show("UI/Camera/Anchor/TextContainer"));

			run.Do("send TitleManager OnStartButtonClick", "frames 300");

			Assert.Equal("MapEditor", Engine.LoadedScene);
			PlayerSaveData save = GlobalVariable.Instance.GetPlayerInfo();
			Assert.Equal("Aria", save.GetPlayerName());
			// A new save starts with 9 factory entries.
			Assert.Equal(9, save.pFactoryData.Count);
			// The text appears in server.json in the run's folder, so the server kept the
			// registration on disk.
			Assert.Contains("QXJpYQ==", File.ReadAllText(Path.Combine(run.Folder, "server.json")));
		}
	}

	/// <summary>The folder of a run in which Aria signed up.</summary>
	static string SignedUp()
	{
		using (GameRun first = new GameRun())
		{
			first.StartServer();
			first.Start();
			first.SignUp("Aria");
			// Folder is read before the run is disposed, and a later GameRun reopens it.
			return first.Folder;
		}
	}

	[Fact]
	public void AKnownPlayerLogsInWithTheStoredIdAndReachesTheBase()
	{
		string folder = SignedUp();
		using (GameRun run = new GameRun(folder))
		{
			run.StartServer();
			run.Start();
			run.Do("frames 400");
			// A stored id means login is sent once and registration never.
			Assert.Equal(0, run.Count("apiendpoint/regist"));
			Assert.Equal(1, run.Count("apiendpoint/login"));
			Assert.Contains("User ID: 1", run.Show("UI/Camera/Anchor/TextContainer"));

			run.Do("send TitleManager OnStartButtonClick", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
			Assert.Equal("Aria", GlobalVariable.Instance.GetPlayerInfo().GetPlayerName());
		}
	}

	[Fact]
	public void WithTheServerDownTheLoginRetriesThriceThenShowsTheErrorAndSucceedsOnceItIsBack()
	{
		string folder = SignedUp();
		using (GameRun run = new GameRun(folder))
		{
			run.Start();
			// No server is started. Four login requests are the first try and three retries, after
			// which the error dialog shows code 0001.
			run.Do("frames 1000");
			Assert.Equal(4, run.Count("apiendpoint/login"));
			Assert.Contains("Error code: 0001", run.Show("UI/Camera/Anchor/DialogBox(Clone)"));

			run.StartServer();
			// With the server up, the dialog's OK leads to one status_resume and then the normal
			// start.
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 400");
			Assert.Equal(1, run.Count("apiendpoint/status_resume"));
			run.Do("send TitleManager OnStartButtonClick", "frames 300");
			Assert.Equal("MapEditor", Engine.LoadedScene);
		}
	}

	[Fact]
	public void TheNameMustBeTenCharactersAtMostFreeOfRefusedWordsAndNotBlank()
	{
		using (GameRun run = new GameRun())
		{
			run.StartServer();
			run.Start();
			run.Do("frames 400",
				"send TitleManager PolicyBtn UI/Camera/Anchor/UserPolicy/PolicyPage/YesBtn",
				"send TitleManager PolicyBtn UI/Camera/Anchor/UserPolicy/CheckPage/SelectBtn/YesBtn",
				"frames 200",
				"send UI/Camera/Anchor/DialogBox(Clone) OnEnglishButtonClick",
				"frames 30");
			// The first line of the refused-word list, trimmed. The name below puts it after "a"
			// to check that a word inside a name is caught too.
			string refused = File.ReadAllText(Path.Combine(Application.dataPath, "Resources/data/NgWordList.txt")).Split('\n')[0].Trim();

			// A refused word and a blank name get the error message and no dialog.
			run.EnterName("a" + refused);
			// The first line of the dump has no "(inactive)", so the error message is shown.
			Assert.DoesNotContain("(inactive)", run.Show("UI/Camera/Anchor/ErrorMessage").Split('\n')[0]);
			// The error is dismissed before the next name is tried.
			run.Do("send TitleManager ErrorMesBtn");
			run.EnterName("   ");
			Assert.DoesNotContain("(inactive)", run.Show("UI/Camera/Anchor/ErrorMessage").Split('\n')[0]);
			run.Do("send TitleManager ErrorMesBtn");

			// Eleven characters get the length warning, whose OK goes back to the entry.
			run.EnterName("Abcdefghijk");
			Assert.Contains("Up to 10 characters can be used.", run.Show("UI/Camera/Anchor/DialogBox(Clone)"));
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 30");
			// The eleven-character name never reached registration.
			Assert.Equal(0, run.Count("apiendpoint/regist"));

			// Ten characters are taken.
			run.EnterName("Abcdefghij");
			run.Do("send UI/Camera/Anchor/DialogBox(Clone) OnOkButtonClick", "frames 400");
			// The ten-character name is registered once and stored as the player's name.
			Assert.Equal(1, run.Count("apiendpoint/regist"));
			Assert.Equal("Abcdefghij", GlobalVariable.Instance.GetPlayerInfo().GetPlayerName());
		}
	}
}
