// The tutorial: it starts by itself for a new user and from the settings, plays its scripted hand
// step by step, is recorded by the server at its end, and can be skipped.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
	static readonly string[] steps = { "step_seat", "step_pot", "step_bones", "step_call", "step_open", "step_bet", "step_confirm", "step_result" };

	/// <summary>From the welcome step through the scripted hand: each step's text shows, then its target
	/// (or the step) is tapped, up to the step named, which is left waiting (null: to the end).</summary>
	static void PlayUpTo(TestGame game, string last)
	{
		Assert.True(game.WaitFor(() => game.Shows("Tutorial/seq_0_welcome/Text")), game.Screen);
		game.Run("tap BQTutorialSeq.OnNext");
		foreach (string step in steps)
		{
			Assert.True(game.WaitFor(() => game.Shows("Steps/" + step + "/Text")), step + "\n" + game.Screen);
			if (step == last) return;
			game.Run("wait 0.6", game.Shows(step + "/Target") ? "tap " + step + "/Target" : "tap BQGameTutseq.OnNext");
		}
	}

	static bool InLobby()
	{
		return UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled && !SceneManager.GetSceneByName("Tutorial").isLoaded;
	}

	/// <summary>Logs in again with the saved account and lets the lobby's entry checks run.</summary>
	static void LogInAgain(TestGame game)
	{
		Player.Reset();
		game.Start("wait 1");
		Assert.True(game.WaitFor(InLobby), game.Screen);
		game.Run("wait 3");
	}

	[Fact]
	public void NewUserPlaysTheTutorialToItsEndAndTheServerRecordsIt()
	{
		using (var game = new TestGame())
		{
			game.GuestInLobby();
			PlayUpTo(game, null);
			Assert.True(game.WaitFor(() => game.Shows("Tutorial/seq_3_complete/Text")), game.Screen);
			Assert.False(game.Shows("skipbtn"));
			game.Run("tap BQTutorialMgr.OnCompleteBtn");
			Assert.True(game.WaitFor(() => game.Account.TutorialDone && InLobby()), game.Screen);

			LogInAgain(game);
			Assert.False(SceneManager.GetSceneByName("Tutorial").isLoaded, game.Screen);
		}
	}

	[Fact]
	public void TheSettingsStartTheTutorial()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			game.Run("wait 2");
			Assert.False(game.Shows("Tutorial/"));
			game.Run("tap UIMainLobbyView.OnOptionBtn", "tap UIOptionPop.OnTutorialBtn");
			Assert.True(game.WaitFor(() => game.Shows("Tutorial/seq_0_welcome/Text") && SceneManager.GetActiveScene().name == "Tutorial"), game.Screen);
		}
	}

	[Fact]
	public void SkippingReturnsToTheLobbyAndTheTutorialDoesNotStartAgain()
	{
		using (var game = new TestGame())
		{
			game.GuestInLobby();
			PlayUpTo(game, "step_seat");
			game.Run("tap Tutorial/skipbtn");
			Assert.Contains("skippop/Text", game.Screen);
			game.Run("tap BQTutorialMgr.OnResume");
			Assert.False(game.Shows("skippop/Text"));
			Assert.True(game.Shows("Tutorial/skipbtn"));

			game.Run("tap BQTutorialMgr.OnSkipTutorialbtn", "tap BQTutorialMgr.OnSkip");
			Assert.Contains("endtutpop/Text", game.Screen);
			game.Run("tap BQTutorialMgr.OnForceEndBtn");
			Assert.True(game.WaitFor(() => InLobby() && !SceneManager.GetSceneByName("TutorialGame").isLoaded), game.Screen);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialSkipped"));
			Assert.False(game.Account.TutorialDone);

			LogInAgain(game);
			Assert.False(SceneManager.GetSceneByName("Tutorial").isLoaded, game.Screen);
		}
	}

	[Fact]
	public void ASecondTapOnAStepsTargetWhileItMovesOnIsIgnored()
	{
		using (var game = new TestGame())
		{
			game.GuestInLobby();
			PlayUpTo(game, "step_call");
			game.Run("wait 0.6", "tap step_call/Target", "tap step_call/Target");
			// The step is still shown while the table moves on, so the second tap reached its target.
			Assert.True(game.Shows("Steps/step_call/Text"));
			Assert.DoesNotContain("step_call/Target", game.Output.ToString());
			Assert.True(game.WaitFor(() => game.Shows("Steps/step_open/Text")), game.Screen);
			game.Run("wait 2");
			// One call of 200 over the blind of 100, and the next step still waits for its tap.
			Assert.Contains("players0/chip_txt: \"$9.7K\"", game.Screen);
			Assert.True(game.Shows("Steps/step_open/Text"));
		}
	}

	[Fact]
	public void CompletingWithoutTheServerGoesBackToTheLogIn()
	{
		using (var game = new TestGame())
		{
			game.GuestInLobby();
			game.Server.Stop();
			PlayUpTo(game, null);
			Assert.True(game.WaitFor(() => game.Shows("Tutorial/seq_3_complete/Text")), game.Screen);
			game.Run("tap BQTutorialMgr.OnCompleteBtn");
			Assert.True(game.WaitFor(() => game.Shows("LoginView/")), game.Screen);
			Assert.False(game.Account.TutorialDone);
		}
	}
}
