// The shop and paying: the shop's tabs, chips and tickets for diamonds, diamonds from the app store,
// the bankruptcy offer, the third-party payment page and the mistakes the code checks.
using System;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Every fact starts through Lobby, except the third-party payment test, which logs in by hand;
/// balances are read from the server through game.Account.
/// </summary>
public class ShopTests
{
	/// <summary>A new Facebook user (or a guest) in the lobby, once the shop list is in.</summary>
	static TestGame Lobby(TestGame game, bool guest = false)
	{
		// The tutorial flag is set before log-in so the tutorial does not cover the lobby.
		PlayerPrefs.SetInt("TutorialSkipped", 1);
		if (guest) game.GuestInLobby(); else game.FacebookInLobby();
		// The client's cash shop list must be filled before any shop tap; if it is still empty
		// after 5 seconds the test fails with the game's output.
		if (!game.WaitFor(() => BQSingleton<BQDataManager>.Instance.cashShopList.Count > 0, 5)) throw new Exception("no shop list:\n" + game.Output);
		return game;
	}

	static bool Balances(TestGame game, string chips, string diamonds)
	{
		// Waits up to 5 seconds for both balances at once; chips must be passed already formatted
		// ("#,##0") and diamonds as a plain number.
		return game.WaitFor(() => game.Shows("ChipInfo/txtAmount: \"" + chips + "\"") && game.Shows("DiamondInfo/txtAmount: \"" + diamonds + "\""), 5);
	}

	[Fact]
	public void ShopListsTheServersProductsOnEachTab()
	{
		using (var game = new TestGame())
		{
			Lobby(game);
			// A badge on the shop button is expected while the shop has tabs the user has not yet
			// seen.
			Assert.True(game.WaitFor(() => game.Shows("btnShop/NoticeBadge"), 5), game.Screen);
			game.Run("tap btnShop", "wait 1");
			Assert.Contains("ShopChipListItem(Clone)/txtTotalAmount: \"$600,000\"", game.Screen);
			Assert.Contains("ShopChipListItem(Clone)/imgTag: [shoptag_hot]", game.Screen);
			Assert.Contains("ShopChipListItem(Clone)/txtBonus: \"+20%\"", game.Screen);
			Assert.DoesNotContain("$20,000,000", game.Screen);   // not on sale
			// Opening the chip tab clears ChipShopAlert on the server account.
			Assert.True(game.WaitFor(() => { lock (game.Server.Sync) return !game.Account.ChipShopAlert; }, 5));
			Assert.True(game.WaitFor(() => !game.Shows("tglChip/NoticeBadge") && game.Shows("tglDiamond/NoticeBadge")), game.Screen);   // a tab's badge goes once it is opened

			game.Run("tap ShopPop/Tabs/tglDiamond", "wait 1");
			// Diamond prices are shown as the store's price strings.
			Assert.Contains("ShopDiamondListItem(Clone)/txtPurchaseBtn: \"SGD 13.98\"", game.Screen);
			Assert.DoesNotContain("ShopChipListItem", game.Screen);

			// Tapping the ticket info opens the shop already on its ticket tab; the last unseen
			// tab then removes the shop button's badge.
			game.Run("tap UIShopPop.OnCloseBtn", "wait 1", "tap UITicketInfo.OnBtn", "wait 1");
			Assert.Contains("ShopPop/Tabs/tglTicket: (on)", game.Screen);
			Assert.Contains("ShopTicketListItem(Clone)/txtTotalAmount: \"65\"", game.Screen);
			Assert.True(game.WaitFor(() => !game.Shows("btnShop/NoticeBadge")), game.Screen);   // every tab seen
		}
	}

	[Fact]
	public void IndonesianShowsTheDiamondPricesInRupiah()
	{
		using (var game = new TestGame())
		{
			// The language is set before Lobby starts the game, so prices are shown in the
			// Indonesian format with a dot as the thousands separator.
			Environment.SetEnvironmentVariable("GAME_LANGUAGE", "id");
			// UIMoneyInfo[1] opens the shop on its diamond tab, where the diamond list items are
			// shown.
			Lobby(game).Run("tap UIMoneyInfo[1].OnBtn", "wait 1");
			Assert.Contains("ShopDiamondListItem(Clone)/txtPurchaseBtn: \"Rp 139.000\"", game.Screen);
		}
	}

	[Fact]
	public void BuyingChipsTakesDiamondsAndShowsTheNewBalances()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UIMainLobbyView.OnShopBtn", "wait 1", "tap UIShopChipListItem[0].OnPurchaseBtn");
			Assert.Contains("$100,000\\n" + Text("DoYouWantToBuy"), game.Screen);
			// Chips are read after the confirm popup but before OK, so the expected balance is
			// exactly the bought amount on top; from 110,000 the wait would look for "210,000".
			long chips = game.Account.Chip;
			game.Run("tap UITwoBtnMessagePop.OnOkBtn");
			// The purchase spends all the new account's diamonds, so the diamond balance must read
			// "0".
			Assert.True(Balances(game, (chips + 100000).ToString("#,##0"), "0"), game.Screen);
		}
	}

	[Fact]
	public void BuyingTicketsTakesDiamonds()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UITicketInfo.OnBtn", "wait 1", "tap UIShopTicketListItem[1].OnPurchaseBtn", "tap UITwoBtnMessagePop.OnOkBtn");
			// Ticket item [1] brings the tickets to 16 and spends every diamond.
			Assert.True(game.WaitFor(() => game.Shows("TicketInfo/txtTicket: \"16\"") && game.Shows("DiamondInfo/txtAmount: \"0\""), 5), game.Screen);
		}
	}

	[Fact]
	public void BuyingDiamondsIsDeliveredOnlyWhenTheStorePays()
	{
		using (var game = new TestGame())
		{
			Lobby(game).Run("tap UIMoneyInfo[1].OnBtn", "wait 1", "tap UIShopDiamondListItem[0].OnPurchaseBtn");
			// Without a paid purchase the store reports dia_10 as not paid; one second later there
			// is no completion message and the diamonds are still 10.
			Assert.True(game.WaitFor(() => game.Shows("[device] Store: not paid: dia_10")), game.Screen);
			game.Run("wait 1");
			Assert.False(game.Shows(Text("ThePurchaseHasBeenCompleted")));
			Assert.Equal(10, game.Account.Diamond);

			// PayNextPurchase is called before the tap, so only this second purchase is paid.
			AppStore.PayNextPurchase();
			game.Run("tap UIShopDiamondListItem[0].OnPurchaseBtn");
			Assert.True(game.WaitFor(() => game.Shows(Text("ThePurchaseHasBeenCompleted"))), game.Screen);
			// Chips stay as they were while diamonds go from 10 to 20.
			Assert.True(Balances(game, game.Account.Chip.ToString("#,##0"), "20"), game.Screen);
		}
	}

	[Fact]
	public void BankruptUserIsOfferedChipsAndBuysThem()
	{
		using (var game = new TestGame())
		{
			// The Facebook user's account, down to 1,000 chips, has had today's bonus and news.
			lock (game.Server.Sync)
			{
				Server.Account a = game.Server.NewAccount("facebook", "777001", null);
				a.FbId = "777001";
				a.LoginCount = 1;   // not its first log-in: no invitation popup
				a.Chip = 1000;
				a.WelcomeBonus = false;
				a.DailyBonusDay = DateTime.Now.Date;
			}
			PlayerPrefs.SetInt("event_news_dont_show_today", 1);
			PlayerPrefs.SetString("event_news_last_date", DateTime.Now.ToShortDateString());
			// Lobby waits for the shop list, so the bankruptcy offer has its product's price.
			Lobby(game);
			Assert.True(game.WaitFor(() => UIBankruptcyShopPop.active.isActiveAndEnabled), game.Screen);
			// The price string is put into the localized button text through string.Format.
			Assert.Contains("BankruptcyShopPop/txtBuyButton: \"" + string.Format(Text("BankruptcyShopPop.BuyButton"), "SGD 1.48") + "\"", game.Screen);

			AppStore.PayNextPurchase();
			game.Run("tap UIBankruptcyShopPop.OnBuyBtn");
			// The popup closes right after the tap, before the purchase completes.
			Assert.False(UIBankruptcyShopPop.active.isActiveAndEnabled);
			Assert.True(game.WaitFor(() => game.Shows(Text("ThePurchaseHasBeenCompleted"))), game.Screen);
			// 1,000 chips plus the 1,500,000 bought give 1,501,000; the diamonds stay at 10.
			Assert.True(Balances(game, "1,501,000", "10"), game.Screen);
		}
	}

	[Fact]
	public void FacebookUserOpensTheThirdPartyPaymentPage()
	{
		using (var game = new TestGame())
		{
			Environment.SetEnvironmentVariable("FB_USER_ID", "777003");
			PlayerPrefs.SetInt("TutorialSkipped", 1);
			// This test logs in itself instead of through Lobby and waits until the lobby shows
			// the third-party payment button.
			game.Start("wait 1", "tap UILoginView.OnFacebookLoginBtn");
			Assert.True(game.WaitFor(() => UIMainLobbyView.active != null && UIMainLobbyView.active.btnThirdPartyPayment.gameObject.activeInHierarchy), game.Screen);
			game.Run("tap UIMainLobbyView.OnThirdPartyPaymentBtn");
			Assert.True(game.WaitFor(() => game.Shows("[device] WebView")), game.Screen);
			Assert.True(UIThirdPartyPaymentPop.active.isActiveAndEnabled);
			// %7C is the URL escape of "|", and the Facebook id 777003 is part of the params sent
			// to the payment page.
			Assert.Contains(game.Server.XimpayUrl + "payments.html?params=-%7C%7Ctfb777003%7C%7C", game.Screen);

			game.Run("tap UIThirdPartyPaymentPop.OnCloseBtn");
			// Closing the popup also closes the device's web view.
			Assert.False(game.Shows("[device] WebView"));
		}
	}

	[Fact]
	public void ShortDiamondsLeadToTheDiamondTab()
	{
		using (var game = new TestGame())
		{
			// Chip item [1] costs more diamonds than the new account has.
			Lobby(game).Run("tap UIMainLobbyView.OnShopBtn", "wait 1", "tap UIShopChipListItem[1].OnPurchaseBtn");
			Assert.Contains(Text("NotEnoughDiamond"), game.Screen);
			game.Run("tap UITwoBtnMessagePop.OnOkBtn", "wait 1");
			Assert.Contains("ShopPop/Tabs/tglDiamond: (on)", game.Screen);
			Assert.Contains("ShopDiamondListItem(Clone)", game.Screen);
			// The refused purchase leaves the diamonds untouched at 10.
			Assert.Equal(10, game.Account.Diamond);
		}
	}

	[Fact]
	public void GuestOutsideTheJudgementDayIsAskedToLogInWithFacebook()
	{
		using (var game = new TestGame())
		{
			// A guest is stopped by the Facebook alert both when buying chips and when buying
			// diamonds.
			Lobby(game, true).Run("tap UIMainLobbyView.OnShopBtn", "wait 1", "tap UIShopChipListItem[0].OnPurchaseBtn");
			Assert.Contains("FacebookAlertPop/Text", game.Screen);
			game.Run("tap UIFacebookAlertPop.OnCloseBtn", "wait 1");
			Assert.DoesNotContain("FacebookAlertPop/Text", game.Screen);
			game.Run("tap UIMoneyInfo[1].OnBtn", "wait 1", "tap UIShopDiamondListItem[0].OnPurchaseBtn", "wait 1");
			Assert.Contains("FacebookAlertPop/Text", game.Screen);
			// No purchase payload reached the server, and no diamonds were added.
			Assert.Empty(game.Account.Payloads);
			Assert.Equal(10, game.Account.Diamond);
		}
	}
}
