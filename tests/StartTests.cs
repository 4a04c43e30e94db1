// The start: logo, sign-up and log-in, the lobby's opening, a lost connection and leaving.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact drives the client from its launch through its own TestGame; the restart tests call
/// Player.Reset and then Start again on the same game and server.
/// </summary>
public class StartTests
{
	[Fact]
	public void LaunchChecksPermissionThenShowsTheLogIn()
	{
		using (var game = new TestGame())
		{
			game.Start("wait 1");
			// The login view shows client version 1.0.0, which OldClientIsAskedToUpdate below
			// compares against the server's versions.
			Assert.True(game.WaitFor(() => game.Shows("LoginView/txtVersion: \"Ver 1.0.0\"")), game.Screen);
		}
	}

	[Fact]
	public void RefusedPermissionAsksToQuitOrOpenTheSettings()
	{
		using (var game = new TestGame())
		{
			// The permission answer is set in the environment before Start.
			Environment.SetEnvironmentVariable("GAME_PERMISSION", "denied");
			game.Start("wait 1");
			Assert.Contains("AndroidDialog", game.Screen);
			// NO opens the device settings; it neither quits nor goes on to the login view.
			game.Run("tap AndroidDialog/NO");
			Assert.Contains("[device] Settings", game.Screen);
			Assert.False(game.Shell.Quit);
			Assert.False(game.Shows("LoginView"));

			// A second Start on the same game shows the dialog again, and this time YES quits.
			game.Start("wait 1", "tap AndroidDialog/YES");
			Assert.True(game.Shell.Quit);
		}
	}

	[Fact]
	public void GuestSignsUpAndSeesItsValuesInTheLobby()
	{
		using (var game = new TestGame())
		{
			game.GuestInLobby();
			// Every value the lobby shows is compared with the server's account, with the chips
			// formatted "#,##0".
			Server.Account a = game.Account;
			Assert.Equal("guest", a.Type);
			Assert.True(game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + a.Chip.ToString("#,##0") + "\"")), game.Screen);
			Assert.Contains("uiMyInfo/txtNickname: \"" + a.Nick + "\"", game.Screen);
			Assert.Contains("uiMyInfo/txtLevel: \"1\"", game.Screen);
			Assert.Contains("DiamondInfo/txtAmount: \"" + a.Diamond + "\"", game.Screen);
			Assert.Contains("TicketInfo/txtTicket: \"" + a.Ticket + "\"", game.Screen);
		}
	}

	[Fact]
	public void FacebookUserLogsInWithItsToken()
	{
		using (var game = new TestGame())
		{
			game.FacebookInLobby("777001");
			Assert.Equal("facebook", game.Account.Type);
			Assert.Equal("777001", game.Account.Name);
			Assert.True(BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser());
		}
	}

	[Fact]
	public void SecondStartLogsInWithoutATap()
	{
		using (var game = new TestGame())
		{
			game.GuestInLobby();
			string account = game.Account.Name;
			// Player.Reset followed by Start relaunches the client without any tap; the saved
			// account logs in and must match the server account's Name.
			Player.Reset();
			game.Start("wait 1");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled), game.Screen);
			Assert.Equal(account, BQSingleton<BQDataManager>.Instance.myUserInfo.user_account);
		}
	}

	[Fact]
	public void OldClientIsAskedToUpdate()
	{
		using (var game = new TestGame())
		{
			// A latest version above the client's 1.0.0 brings up the update warning with a Later
			// choice.
			game.Server.LatestVersion = "1.1.0";
			game.Start("wait 1", "tap UILoginView.OnGuestLoginBtn");
			Assert.True(game.WaitFor(() => game.Shows("UpdateClientWarningPop/txtMessage")), game.Screen);
			game.Run("tap UIUpdateClientWarningPop.OnUpdateBtn");
			Assert.Contains("[device] Browser: opened market://", game.Screen);
			// Later dismisses the warning and continues to the lobby.
			game.Run("tap UIUpdateClientWarningPop.OnLaterBtn");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled), game.Screen);

			// Once the lowest version is also above the client, the relaunch shows the warning
			// without the Later button, so updating is the only way on.
			game.Server.LowestVersion = "1.1.0";
			Player.Reset();
			game.Start("wait 1");
			Assert.True(game.WaitFor(() => game.Shows("UpdateClientWarningPop/txtMessage")), game.Screen);
			Assert.False(UIUpdateClientWarningPop.active.btnLater.gameObject.activeSelf);
		}
	}

	[Fact]
	public void NewUserGetsTheWelcomeBonusThenTheDailyBonus()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.FacebookInLobby();
			Assert.True(game.WaitFor(() => UIWelcomeBonusPop.active != null && UIWelcomeBonusPop.active.isActiveAndEnabled), game.Screen);
			game.Run("tap UIWelcomeBonusPop.OnOkBtn");
			Assert.True(game.WaitFor(() => UIDailyBonusPop.active.isActiveAndEnabled), game.Screen);
			// The welcome bonus is followed by the daily bonus, whose saved index becomes 1.
			Assert.Equal(1, PlayerPrefs.GetInt("daily_bonus_index"));
		}
	}

	[Fact]
	public void LostConnectionOffersARestartThatLogsInAgain()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			game.Server.Stop();
			Assert.True(game.WaitFor(() => UIDisconnectWarningPop.active.isActiveAndEnabled), game.Screen);
			// The server is started again before Restart is tapped, so the new log-in can connect;
			// the wait requires both the lobby and a connected SmartFox client.
			game.Server.Start();
			game.Run("tap UIDisconnectWarningPop.OnRestartBtn");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.isActiveAndEnabled && BQSingleton<BQNetManager>.Instance.smartFox.IsConnected), game.Screen);
		}
	}

	[Fact]
	public void BackKeyInTheLobbyAsksToQuit()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			game.GuestInLobby();
			// The back key closes the entry popups one by one, then asks.
			for (int i = 0; i < 5 && !game.Shows("TwoBtnMessagePop(Clone)"); i++) game.Run("wait 1", "back");
			Assert.Contains(SmartLocalization.LanguageManager.Instance.GetTextValue("MainLobbyView.QuitGame"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			Assert.True(game.Shell.Quit);
		}
	}

	[Fact]
	public void NoServerShowsTheConnectionFailureAndTheManualLogIn()
	{
		// No server runs, so the guest log-in fails with the connection-failure message and the
		// manual log-in stays on screen.
		using (var game = new TestGame(startServer: false))
		{
			game.Start("wait 1", "tap UILoginView.OnGuestLoginBtn");
			Assert.True(game.WaitFor(() => game.Shows("OneBtnMessagePop(Clone)/txtMessage")), game.Screen);
			Assert.Contains(SmartLocalization.LanguageManager.Instance.GetTextValue("Network.ConnectionFail"), game.Screen);
			Assert.True(UILoginView.active.goManualLogin.activeSelf);
		}
	}
}
