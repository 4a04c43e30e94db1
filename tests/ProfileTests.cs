// My profile: viewing it in the lobby and at the table, changing the nickname and the photo,
// signing out and linking a guest to Facebook; then the nickname's rules and the diamond price.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Every fact here opens its own TestGame in a using block, so each test gets a fresh game and
/// server; all but one start from Returning, and server-side fields are read or written under
/// game.Server.Sync.
/// </summary>
public class ProfileTests
{
	/// <summary>Logs in to an account of this device (or of this Facebook id) that has had its welcome bonus, today's bonus and today's news,
	/// so that no entry popup opens over the profile; with a Facebook id the profile is opened (only Facebook users may edit nick and photo).</summary>
	static Server.Account Returning(TestGame game, string fbId = null)
	{
		Server.Account a;
		// The account is made and changed under the server's Sync lock, as every server read and
		// write in these tests is, since the server runs beside the test thread.
		lock (game.Server.Sync)
		{
			// The account type follows the same null test as the login button below: "guest"
			// without an id, "facebook" with one.
			a = game.Server.NewAccount(fbId == null ? "guest" : "facebook", fbId, null);
			if (fbId != null) a.FbId = fbId;
			// GAME_DEVICE_ID must be set, because ToUpperInvariant is called on its value; the
			// account takes the upper-cased id so that it belongs to this device.
			a.DeviceId = Environment.GetEnvironmentVariable("GAME_DEVICE_ID").ToUpperInvariant();
			a.WelcomeBonus = false;
			a.DailyBonusDay = DateTime.Now.Date;
			// A log-in count of 1 marks the account as not new, like the welcome bonus being spent
			// and today's daily bonus being taken on the lines above.
			a.LoginCount = 1;
		}
		// These keys are written before Start, so the client finds the tutorial skipped and
		// today's news already dismissed when it launches.
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		PlayerPrefs.SetInt("event_news_dont_show_today", 1);
		PlayerPrefs.SetString("event_news_last_date", DateTime.Now.ToShortDateString());
		// For a guest fbId is null, and setting an environment variable to null deletes it, so a
		// guest run never keeps a Facebook id left by an earlier test.
		Environment.SetEnvironmentVariable("FB_USER_ID", fbId);
		game.Start("wait 1", fbId == null ? "tap UILoginView.OnGuestLoginBtn" : "tap UILoginView.OnFacebookLoginBtn");
		Assert.True(game.WaitFor(InLobby), game.Screen);
		// A guest is returned in the lobby; only a Facebook account goes on to open its profile.
		if (fbId == null) return a;
		game.Run("tap UIMainLobbyView.OnMyinfoBtn");
		Assert.True(game.WaitFor(() => game.Shows("PlayerInfoPan/txtLoginWith: \"FACEBOOK\"")), game.Screen);
		return a;
	}

	[Fact]
	public void MyProfileShowsNickLevelChipsAndThePlayRecord()
	{
		using (var game = new TestGame())
		{
			Server.Account a = Returning(game);
			// One won hand is recorded on the server before the profile opens, which gives the
			// play-record figures checked below: one hand played, 100% (1W / 0L) and best hand
			// DOUBLE.
			lock (game.Server.Sync) game.Server.RecordHand(a, true, 20000, 5000, 9);
			game.Run("tap UIMainLobbyView.OnMyinfoBtn");
			Assert.True(game.WaitFor(() => game.Shows("PlayerInfoPan/txtNickname: \"" + a.Nick + "\"")), game.Screen);
			Assert.Contains("PlayerInfoPan/txtLevel: \"Lv.1 (0/1000)\"", game.Screen);
			Assert.Contains("PlayerInfoPan/txtUserId: \"" + a.Name + "\"", game.Screen);
			// The profile opens on the player-info tab, so the play-record panel is absent until
			// its toggle is tapped.
			Assert.DoesNotContain("PlayRecordPan", game.Screen);

			game.Run("tap MyInfoSlidingPop/Tabs/tglPlayRecord");
			Assert.Contains("PlayRecordPan/txtTotalHandsPlayed: \"1\"", game.Screen);
			Assert.DoesNotContain("PlayerInfoPan", game.Screen);
			// Chips are formatted with "#,##0", so 110000 would read "$110,000"; the diamonds on
			// the next lines are shown without a separator.
			Assert.Contains("PlayRecordPan/txtChips: \"$" + a.Chip.ToString("#,##0") + "\"", game.Screen);
			Assert.Contains("PlayRecordPan/txtWinningRate: \"100% (1W / 0L)\"", game.Screen);
			Assert.Contains("PlayRecordPan/txtBestHand: \"DOUBLE\"", game.Screen);
			Assert.Contains("DiamondInfo/txtAmount: \"" + a.Diamond + "\"", game.Screen);
		}
	}

	[Fact]
	public void OwnSeatAtTheTableOpensTheProfileOnThePlayRecord()
	{
		using (var game = new TestGame())
		{
			string nick = Returning(game).Nick;
			game.Run("tap UIMainLobbyView.OnPlayNowBtn");
			Assert.True(game.WaitFor(() => game.Shows("OwnerSeat/nick_txt: \"" + nick + "\"")), game.Screen);
			// Tapping the user's own seat opens the scale popup on the play-record tab, while the
			// lobby's button opens the sliding popup on player info.
			game.Run("tap BQNetOwnerPlayer_Classic.OnBtn");
			Assert.True(game.WaitFor(() => game.Shows("MyInfoScalePop/PlayRecordPan/txtTotalHandsPlayed")), game.Screen);
			Assert.Contains("MyInfoScalePop/Tabs/tglPlayRecord: (on)", game.Screen);
			Assert.DoesNotContain("MyInfoScalePop/PlayerInfoPan", game.Screen);
			// Only one panel is shown at a time: switching tabs hides the other one.
			game.Run("tap MyInfoScalePop/Tabs/tglPlayerInfo");
			Assert.Contains("MyInfoScalePop/PlayerInfoPan/txtNickname: \"" + nick + "\"", game.Screen);
			Assert.DoesNotContain("MyInfoScalePop/PlayRecordPan", game.Screen);
		}
	}

	[Fact]
	public void NewNicknameShowsInTheProfileAndTheLobbyForItsDiamonds()
	{
		using (var game = new TestGame())
		{
			// A Facebook id is passed because only Facebook users may edit the nickname.
			Server.Account a = Returning(game, "555001");
			// The balance is read before the change; a is the server's own account object, so
			// reading it again afterwards gives the amount charged.
			int diamonds = a.Diamond;
			game.Run("tap UIPlayerInfoPan.OnNicknameEditBtn", "tap UIEditNickPop.OnChangeBtn", "type UIEditNickPop.ifChangeTo NewNick42", "tap UIEditNickPop.OnCommitBtn");
			Assert.True(game.WaitFor(() => game.Shows("PlayerInfoPan/txtNickname: \"NewNick42\"")), game.Screen);
			// The new nickname must reach both the profile panel and the lobby's info block before
			// the test goes on.
			Assert.True(game.WaitFor(() => game.Shows("uiMyInfo/txtNickname: \"NewNick42\"")), game.Screen);
			Assert.False(game.Shows("EditNickPop"));
			Assert.Equal("NewNick42", a.Nick);
			// The charge is exactly ChangeNicknameCost, taken from the balance read before the
			// edit.
			Assert.Equal(diamonds - game.Server.ChangeNicknameCost, a.Diamond);
		}
	}

	[Fact]
	public void NewPhotoIsRotatedCroppedToA100PixelSquareUploadedAndShownFromItsUrl()
	{
		using (var game = new TestGame())
		{
			// A landscape picture, red on the left and blue on the right.
			var pic = new Texture2D(160, 120);
			var px = new Color[160 * 120];
			// Pixels are in row-major order, so i % 160 is the column: columns 0 to 79 are red and
			// 80 to 159 are blue.
			for (int i = 0; i < px.Length; i++) px[i] = i % 160 < 80 ? new Color(1, 0, 0) : new Color(0, 0, 1);
			pic.SetPixels(px);
			string file = Path.Combine(game.DataDir, "gallery.png");
			File.WriteAllBytes(file, pic.EncodeToPNG());
			// The picture is saved as a PNG and its path is put in GAME_GALLERY_IMAGE before
			// log-in, so the gallery pick made on the next steps returns this picture.
			Environment.SetEnvironmentVariable("GAME_GALLERY_IMAGE", file);

			Server.Account a = Returning(game, "555002");
			int diamonds = a.Diamond;
			game.Run("tap UIPlayerInfoPan.OnPhotoEditBtn", "tap UIChangePhotoPop.OnChangeBtn", "wait 1");
			// The crop popup receives the picture at its original 160x120 size, before any
			// rotation.
			Assert.Contains("CropPhotoPop/_cropSourceImage: [ 160x120]", game.Screen);
			game.Run("tap UICropPhotoPop.OnRotateBtn", "tap UICropPhotoPop.OnCropBtn");
			Assert.Contains("SelectPhotoPop/txtPrice: \"" + game.Server.ChangePhotoCost + "\"", game.Screen);
			game.Run("tap UISelectPhotoPop.OnCommitBtn");

			// Polls the server, under the lock, until the uploaded JPEG has arrived.
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return a.PhotoJpeg != null; }), game.Screen);
			// The 2x2 size is only a starting size: LoadImage replaces it with the size of the
			// decoded JPEG.
			var up = new Texture2D(2, 2);
			Assert.True(up.LoadImage(a.PhotoJpeg));
			Assert.Equal(100, up.width);
			Assert.Equal(100, up.height);
			// Turned a quarter: the two colours now lie above each other.
			Color top = up.GetPixel(50, 90), bottom = up.GetPixel(50, 10);
			// After a quarter turn the red and blue halves lie above each other, so in the middle
			// column the pixel at y=90 and the pixel at y=10 differ by more than 0.5 in both red
			// and blue.
			Assert.True(Math.Abs(top.r - bottom.r) > 0.5f && Math.Abs(top.b - bottom.b) > 0.5f, top + " / " + bottom);
			// Along one row, x=10 against x=90 at y=50, red differs by less than 0.2, so no left
			// and right split remains.
			Assert.True(Math.Abs(up.GetPixel(10, 50).r - up.GetPixel(90, 50).r) < 0.2f);

			string url = a.PhotoUrl;
			// The URL is taken from the server account, and both the profile portrait and the
			// lobby portrait must show it.
			Assert.True(game.WaitFor(() => game.Shows("PlayerInfoPan/imgPortrait: [" + url + "]") && game.Shows("uiMyInfo/imgPortrait: [" + url + "]")), game.Screen);
			Assert.False(game.Shows("SelectPhotoPop"));
			Assert.Equal(diamonds - game.Server.ChangePhotoCost, a.Diamond);
		}
	}

	[Fact]
	public void SignOutShowsTheLogInAndTheNextStartWaitsForIt()
	{
		using (var game = new TestGame())
		{
			Returning(game);
			// The profile is opened again here, because Returning opens it only for Facebook
			// accounts.
			game.Run("tap UIMainLobbyView.OnMyinfoBtn", "wait 1", "tap UIPlayerInfoPan.OnSignOutBtn");
			Assert.True(game.WaitFor(() => UILoginView.active != null && UILoginView.active.goManualLogin.activeSelf), game.Screen);
			// Signing out removes the saved bq_account key, which is what the next start depends
			// on.
			Assert.False(PlayerPrefs.HasKey("bq_account"));

			Player.Reset();
			game.Start("wait 1");
			// After a reset and a fresh start there is no saved account, so the lobby is not
			// reached within 5 seconds and the manual log-in stays up;
			// StartTests.SecondStartLogsInWithoutATap shows the opposite case.
			Assert.False(game.WaitFor(InLobby, 5));
			Assert.True(UILoginView.active.goManualLogin.activeSelf);
		}
	}

	[Fact]
	public void GuestLinkedToFacebookLogsInAgainAsFacebookWithItsChips()
	{
		using (var game = new TestGame())
		{
			Server.Account a = Returning(game);
			// The chip text is captured before linking, so the wait below checks that the balance
			// survives the switch to Facebook.
			string chips = "ChipInfo/txtAmount: \"" + a.Chip.ToString("#,##0") + "\"";
			// The Facebook id is set in the environment before the tap, so the link uses 777123.
			Environment.SetEnvironmentVariable("FB_USER_ID", "777123");
			game.Run("tap UIMainLobbyView.OnGuestToFacebookBtn");
			Assert.True(game.WaitFor(() => InLobby() && BQSingleton<BQDataManager>.Instance.myUserInfo.IsFacebookUser() && game.Shows(chips)), game.Screen);
			// The same server account object is converted in place: its type, its name and the
			// client's saved account key all become the Facebook id.
			Assert.Equal("facebook", a.Type);
			Assert.Equal("777123", a.Name);
			Assert.Equal("777123", PlayerPrefs.GetString("bq_account"));
		}
	}

	[Fact]
	public void NicknameMustBeNewAndOfLettersOrDigits()
	{
		using (var game = new TestGame())
		{
			Server.Account a = Returning(game, "555003");
			string nick = a.Nick;
			int diamonds = a.Diamond;
			game.Run("tap UIPlayerInfoPan.OnNicknameEditBtn", "tap UIEditNickPop.OnChangeBtn");
			// The underscore is neither a letter nor a digit, so commit is refused with the
			// NickRule message.
			game.Run("type UIEditNickPop.ifChangeTo ab_cd", "tap UIEditNickPop.OnCommitBtn");
			Assert.Contains("MessagePop(Clone)/txtMessage: \"" + Text("Nickname.Change.Message.NickRule") + "\"", game.Screen);
			// The two-second wait lets the rule message go before the unchanged nickname is tried,
			// which is refused with the SameNick message.
			game.Run("wait 2", "type UIEditNickPop.ifChangeTo " + nick, "tap UIEditNickPop.OnCommitBtn");
			Assert.Contains(Text("Nickname.Change.Message.SameNick"), game.Screen);
			// After a refusal the commit button stays usable, so the user can try another
			// nickname.
			Assert.True(UIEditNickPop.active.btnCommit.interactable);
			// Neither refusal changes the nickname or takes any diamonds.
			Assert.Equal(nick, a.Nick);
			Assert.Equal(diamonds, a.Diamond);
		}
	}

	[Fact]
	public void TooFewDiamondsForTheNicknameOffersTheDiamondShop()
	{
		using (var game = new TestGame())
		{
			// With the cost one above the balance, a valid nickname is refused for lack of
			// diamonds and not for the nickname rules.
			game.Server.ChangeNicknameCost = 11;   // one more than a new account's diamonds
			Server.Account a = Returning(game, "555004");
			game.Run("tap UIPlayerInfoPan.OnNicknameEditBtn", "tap UIEditNickPop.OnChangeBtn", "type UIEditNickPop.ifChangeTo Rich2Be", "tap UIEditNickPop.OnCommitBtn");
			Assert.Contains("TwoBtnMessagePop(Clone)/txtMessage: \"" + Text("NotEnoughDiamond") + "\"", game.Screen);
			// Confirming the not-enough-diamonds message opens the shop with its diamond tab
			// selected.
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			Assert.True(game.WaitFor(() => game.Shows("ShopPop/Tabs/tglDiamond: (on)")), game.Screen);
			game.Run("wait 1");
			// After a second the edit popup is gone, and the nickname on the server is unchanged.
			Assert.False(game.Shows("EditNickPop"), game.Screen);
			Assert.NotEqual("Rich2Be", a.Nick);
		}
	}
}
