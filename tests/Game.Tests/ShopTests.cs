using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// The bank, the shop, the offers, the daily wheel, the daily bonus and the gifts, played from the
/// start. A test that needs rubies or progress writes the save (PlayerPrefs) before the launch.
/// </summary>
public class ShopTests
{
	const string Bank = "Canvas/Bank(Clone)/";
	static readonly int Today = DateTime.UtcNow.DayOfYear;

	/// <summary>
	/// Writes the save: the player's fields (JSON members, boosters added) and other PlayerPrefs ints.
	/// </summary>
	static SaveFile Save(string user, params (string key, int value)[] prefs)
	{
		return SaveFile.With("{" + user + (user.Length > 0 ? "," : "") + "\"boostersData\":[0,0,0,0,0,0,0,0,0]}", prefs);
	}

	static string Levels(int threeStars, int noStars = 0)
	{
		List<string> scores = new List<string>();
		for (int i = 0; i < threeStars + noStars; i++)
			scores.Add(i < threeStars ? "9000000" : "0");
		return "\"levelsHistory\":[" + string.Join(",", scores) + "]";
	}

	static string V(string output, string name)
	{
		return GameSession.Value(output, name);
	}

	[Fact]
	public void BankSellsCoinsForRubiesAndRubiesOnlyWhenTheStorePays()
	{
		using (SaveFile save = Save("\"ruby\":250"))
		using (GameSession game = save.Launch())
		{
			// The coins tab's first pack: 30000 coins for 200 rubies.
			string coins = game.Do("click Canvas/StatusBar/coinsBlock", "click " + Bank + "buttonBuy", "print");
			Assert.Equal("35000", V(coins, "coins"));
			Assert.Equal("50", V(coins, "rubies"));
			Assert.Equal("Bank", V(coins, "dialogs"));
			// Too few rubies for it: the rubies tab opens; its 20-ruby pack waits for the store, which
			// answers unpaid, and Buy is on again.
			string rubies = game.Do("click " + Bank + "coinsBought/buttonContinue", "click " + Bank + "buttonBuy",
				"pick 5 " + Bank + "ContRuby/itemsContainerRubys/BankItem(Clone)/checkBuy", "click " + Bank + "buttonBuy", "click " + Bank + "buttonBuy", "print");
			Assert.Equal("35000", V(rubies, "coins"));
			Assert.Equal("50", V(rubies, "rubies"));
			Assert.Equal("ruby_pack_1 ruby_pack_1", V(rubies, "store pending"));
			Assert.Equal("no", V(rubies, "paying"));
			Assert.DoesNotContain(Bank + "ContCoins", rubies);

			Assert.False((bool)game.Call("Soomla.Store.SoomlaStore", "CompletePendingPurchase", "ruby_pack_2"));
			Assert.True((bool)game.Call("Soomla.Store.SoomlaStore", "CompletePendingPurchase", "ruby_pack_1"));
			string paid = game.Do("print");
			Assert.Equal("70", V(paid, "rubies"));
			Assert.Equal("yes", V(paid, "paying"));
			// A payer's bank has no video button, nor its Free caption; the payment day brings no offer.
			Assert.DoesNotContain("Free", paid);
			Assert.Equal("", V(game.Do("click " + Bank + "coinsBought/buttonContinue", "click " + Bank + "Main/buttonClose", "print"), "dialogs"));
		}
	}

	[Fact]
	public void BankVideoGivesTwoRubiesAndEveryOtherCloseOffersCoins()
	{
		using (SaveFile save = Save("\"dateInstall\":" + (Today - 3)))
		using (GameSession game = save.Launch())
		{
			string video = game.Do("click Canvas/StatusBar/rubysBlock", "click " + Bank + "VideoButton", "wait 1", "print");
			Assert.Equal("2", V(video, "rubies"));
			string first = game.Do("click " + Bank + "Main/buttonClose", "print");
			Assert.Equal("OfferPopup", V(first, "dialogs"));
			string second = game.Do("click Canvas/OfferPopup(Clone)/Main/buttonClose", "click Canvas/StatusBar/rubysBlock", "click " + Bank + "Main/buttonClose", "print");
			Assert.Equal("", V(second, "dialogs"));
			string third = game.Do("click Canvas/StatusBar/rubysBlock", "click " + Bank + "Main/buttonClose", "print");
			Assert.Equal("OfferPopup", V(third, "dialogs"));
		}
	}

	[Fact]
	public void OfferIsBoughtThroughTheStoreAndMakesAPayer()
	{
		using (SaveFile save = Save("\"dateInstall\":" + (Today - 3)))
		using (GameSession game = save.Launch())
		{
			string offer = game.Do("click Canvas/StatusBar/rubysBlock", "click " + Bank + "Main/buttonClose", "click Canvas/OfferPopup(Clone)/btnBuy", "click Canvas/OfferPopup(Clone)/btnBuy", "print");
			Assert.Equal("offer_free_1 offer_free_1", V(offer, "store pending"));
			Assert.Equal("0", V(offer, "rubies"));
			game.Call("Soomla.Store.SoomlaStore", "CompletePendingPurchase", "offer_free_1");
			string paid = game.Do("print");
			Assert.Equal("60", V(paid, "rubies"));
			Assert.Equal("yes", V(paid, "paying"));
			Assert.Equal("", V(paid, "dialogs"));
		}
	}

	[Fact]
	public void LosingALevelOffersCoinsThenOnTheNextOfferTheTiersRubiesAsABoosterOffer()
	{
		// The tutorials and the day's offer seen; offers show on every other loss.
		using (SaveFile save = Save("\"tutorial\":[" + string.Join(",", Enumerable.Range(0, 23)) + "],\"lastEnterGame\":" + Today + ",\"dateInstall\":" + (Today - 3)))
		using (GameSession game = save.Launch())
		{
			game.Do("click Canvas/Welcome/btnPlayHoriz", "wait 1", "key escape", "wait 1", "key escape", "wait 1");
			string[] lost = new string[3];
			for (int i = 0; i < 3; i++)
				lost[i] = game.Do("click Canvas/LevelStart(Clone)/buttonPlay", "wait 4", "key escape", "wait 1", "click Canvas/LevelExit(Clone)/buttonExit", "wait 3", "print",
					"click Canvas/OfferPopup(Clone)/Main/buttonClose", "click Canvas/LevelFailed(Clone)/buttonRetryIdle", "wait 1");
			Assert.Contains("coinsOffer/text_count_coins: 60 rubies", lost[0]);
			Assert.Equal("LevelFailed", V(lost[1], "dialogs"));
			Assert.Equal("LevelFailed, OfferPopup", V(lost[2], "dialogs"));
			Assert.Equal("60", V(lost[2], "text Canvas/OfferPopup(Clone)/boosterOffer/text_count_boosterCoins"));
		}
	}

	/// <summary>Non-payers: days since install; payers: days since the last payment.</summary>
	[Theory]
	[InlineData(false, 1, null)]
	[InlineData(false, 3, "60")]
	[InlineData(false, 6, "150")]
	[InlineData(false, 9, "300")]
	[InlineData(true, 3, "200")]
	[InlineData(true, 6, "400")]
	[InlineData(true, 9, "150")]
	public void OfferTierFollowsTheDaysSinceInstallOrLastPayment(bool pays, int days, string rubies)
	{
		using (SaveFile save = Save("\"pays\":" + (pays ? "true" : "false") + ",\"dateInstall\":" + (Today - days), ("FirstPay", Today - days)))
		using (GameSession game = save.Launch())
		{
			string offer = game.Do("click Canvas/StatusBar/rubysBlock", "click " + Bank + "Main/buttonClose", "print");
			if (rubies == null)
				Assert.Equal("", V(offer, "dialogs"));
			else
				Assert.Equal(rubies + " rubies", V(offer, "text Canvas/OfferPopup(Clone)/coinsOffer/text_count_coins"));
		}
	}

	[Fact]
	public void NoAdsWindowLeadsToTheRubiesBank()
	{
		using (SaveFile save = Save("\"lastEnterGame\":" + Today))
		using (GameSession game = save.Launch())
		{
			string window = game.Do("click Canvas/Welcome/btnPlayHoriz", "print");
			Assert.EndsWith("NoAdsWindow", V(window, "dialogs"));
			string bank = game.Do("click Canvas/NoAdsWindow(Clone)/buttonContinue", "print");
			Assert.EndsWith("Bank", V(bank, "dialogs"));
			Assert.Contains(Bank + "ContRuby/itemsContainerRubys/BankItem(Clone)/mainIco/textFieldCoins: 1400", bank);
		}
		// On the day's offer, the bank's close opens it again beneath: once all are closed, the map's music plays.
		using (SaveFile save = Save("\"dateInstall\":" + (Today - 3)))
		using (GameSession game = save.Launch())
		{
			string closed = game.Do("click Canvas/Welcome/btnPlayHoriz", "click Canvas/NoAdsWindow(Clone)/buttonContinue", "click " + Bank + "Main/buttonClose",
				"key escape", "key escape", "key escape", "print");
			Assert.Equal("", V(closed, "dialogs"));
			Assert.Equal("menu_music", V(closed, "music playing"));
		}
	}

	[Fact]
	public void ShopSellsBoosterGroupsForCoins()
	{
		using (SaveFile save = Save(""))
		using (GameSession game = save.Launch())
		{
			// The second group: three each of boosters 2 and 6 for 4000 coins.
			string bought = game.Do("click Canvas/StatusBar/buttonShop", "click Canvas/Shop(Clone)/popupBG/item2/buttonBuy", "print");
			Assert.Equal("1000", V(bought, "coins"));
			Assert.Equal("1:0 2:3 3:0 4:0 5:0 6:3 7:0 8:0 9:0", V(bought, "boosters"));
			Assert.EndsWith("BoosterBought", V(bought, "dialogs"));
			// The third costs 9000: nothing is bought.
			string shortOf = game.Do("click Canvas/BoosterBought(Clone)/buttonContinue", "click Canvas/Shop(Clone)/popupBG/item3/buttonBuy", "print");
			Assert.Equal("1000", V(shortOf, "coins"));
			Assert.Equal("Shop", V(shortOf, "dialogs"));
		}
	}

	[Fact]
	public void BoosterOfferSellsAPackOrOneForAVideoAndOpensTheBankWhenShort()
	{
		using (SaveFile save = Save("\"coins\":1000,\"lastEnterGame\":" + Today + "," + Levels(10), ("daily_gift_lastPick", Today)))
		using (GameSession game = save.Launch())
		{
			// Level 11's start: the first booster is three board pulls (1) for 900 coins.
			game.Do("click Canvas/Welcome/btnPlayHoriz", "key escape", "key escape");
			string bought = game.Do("pick 1 Canvas/LevelStart(Clone)/boosters/Booster", "click Canvas/BoosterOffer(Clone)/buttonBuy", "print");
			Assert.Equal("100", V(bought, "coins"));
			Assert.Equal("1:3 2:0 3:0 4:0 5:0 6:0 7:0 8:0 9:0", V(bought, "boosters"));
			Assert.Equal("LevelStart", V(bought, "dialogs"));
			// The rainbow (6) costs 1200: the coins bank opens; a video gives one instead.
			string bank = game.Do("pick 4 Canvas/LevelStart(Clone)/boosterBubble/Booster", "click Canvas/BoosterOffer(Clone)/buttonBuy", "print");
			Assert.Equal("LevelStart, BoosterOffer, Bank", V(bank, "dialogs"));
			Assert.DoesNotContain(Bank + "ContRuby", bank);
			string video = game.Do("key escape", "click Canvas/BoosterOffer(Clone)/buttonAds", "wait 1", "print");
			Assert.Equal("100", V(video, "coins"));
			Assert.Equal("1:3 2:0 3:0 4:0 5:0 6:1 7:0 8:0 9:0", V(video, "boosters"));
		}
	}

	[Fact]
	public void WheelSpinsFreeOnceADayFirstOnSlotEightThenForRubies()
	{
		using (SaveFile save = Save("\"ruby\":5"))
		using (GameSession game = save.Launch())
		{
			// The first spin ever: slot 8, one each of boosters 7, 8 and 9.
			string free = game.Do("click Canvas/StatusBar/buttonFortune", "click Canvas/DailyWheel/btnSpin", "wait 14", "print");
			Assert.Equal("1:0 2:0 3:0 4:0 5:0 6:0 7:1 8:1 9:1", V(free, "boosters"));
			Assert.Equal("5", V(free, "text Canvas/DailyWheel/tf_cost"));
			// Then 5 rubies (the prize is by chance: at most 5 rubies), then 10: the rubies bank opens.
			string paid = game.Do("click Canvas/DailyWheel/btnSpin", "wait 14", "print");
			Assert.Contains(V(paid, "rubies"), new[] { "0", "2", "5" });
			Assert.Equal("10", V(paid, "text Canvas/DailyWheel/tf_cost"));
			string bank = game.Do("click Canvas/DailyWheel/btnSpin", "print");
			Assert.Equal("DailyWheel, Bank", V(bank, "dialogs"));
		}
	}

	[Fact]
	public void DailyBonusButtonGivesTheDaysGiftAndItsBonusLevelOnceADay()
	{
		using (SaveFile save = Save("\"lastEnterGame\":" + Today + ",\"lastBonusAddedTime\":\"0\"," + Levels(16), ("daily_gift_lastPick", Today)))
		{
			using (GameSession game = save.Launch())
			{
				game.Do("click Canvas/Welcome/btnPlayHoriz", "key escape", "key escape", "key escape", "wait 1");
				// Only the first day's row offers its gift.
				string days = game.Do("click Canvas/Map/buttonDailyBonusIdle", "print");
				Assert.Single(days.Split('\n'), line => line.EndsWith("tf_get: Get"));
				string bonus = game.Do("click Canvas/DailyBonus(Clone)/Main/days/day_1/btn_get", "wait 3", "print");
				Assert.Equal("5100", V(bonus, "coins"));
				// The first day's bonus level (126, past the last episode) starts at once.
				Assert.Equal("126", V(bonus, "level"));
				Assert.Equal("", V(bonus, "dialogs"));
				object level = game.Call("Level", "get_Instance");
				level.GetType().GetProperty("Score").SetValue(level, 2000);
				game.Call("TaskManager", "OnGameWin");
				string won = game.Do("wait 3", "print");
				// Three stars (above 1850): 4000 coins, the daily bonus taken for the day, no level passed.
				Assert.Contains("LevelCompleted(Clone)/tfLevel: Daily bonus", won);
				Assert.Contains("LevelCompleted(Clone)/tfCoins: 4000", won);
				Assert.Equal("9100", V(won, "coins"));
				Assert.Equal("16", V(won, "levels passed"));
				Assert.Contains("daily_bonus_restored", V(won, "notifications"));
			}
			using (GameSession game = save.Launch())
				Assert.Contains("no object", game.Do("click Canvas/Map/buttonDailyBonusIdle"));
		}
	}

	[Fact]
	public void StarChestPaysItsCoinsWhenTheStarsReachItsMilestone()
	{
		// 30 stars at the first gate; paying to open it (a payer's price, 39 rubies) counts the stars.
		using (SaveFile save = Save("\"ruby\":50,\"pays\":true,\"lastEnterGame\":" + Today + "," + Levels(10, 5), ("daily_gift_lastPick", Today)))
		using (GameSession game = save.Launch())
		{
			string chest = game.Do("click Canvas/Welcome/btnPlayHoriz", "key escape", "click Canvas/UnlockMoreLevelsAskFriends(Clone)/buttonBuyIdle", "wait 1", "print");
			Assert.Equal("11", V(chest, "rubies"));
			Assert.Equal("RewardedWindow", V(chest, "dialogs"));
			Assert.Equal("5500", V(chest, "coins"));
		}
	}

	[Fact]
	public void TheWinThatReachesAChestsLevelOpensItOnTheMapAndPaysItsCoins()
	{
		// Nine levels passed; level 10 (the first chest's) is won through the game's own call.
		using (SaveFile save = Save("\"lastEnterGame\":" + Today + "," + Levels(0, 9), ("daily_gift_lastPick", Today)))
		using (GameSession game = save.Launch())
		{
			game.Do("click Canvas/Welcome/btnPlayHoriz", "key escape", "key escape", "wait 1", "click Canvas/LevelStart(Clone)/buttonPlay", "wait 3");
			object level = game.Call("Level", "get_Instance");
			level.GetType().GetProperty("Score").SetValue(level, 500);
			game.Call("TaskManager", "OnGameWin");
			int won = int.Parse(V(game.Do("wait 3", "print"), "coins"));
			// The level's rainbow unlock (a booster with a star value too) pays no stars' 500 coins.
			Assert.Equal(5050, won);
			// Next, and the level's booster news closed: the map opens the chest.
			string chest = game.Do("click Canvas/LevelCompleted(Clone)/buttonNextIdle", "click Canvas/BoosterUnlocked(Clone)/buttonContinue", "wait 1", "print");
			Assert.Equal("TreasureWindow", V(chest, "dialogs"));
			Assert.Equal("300", V(chest, "text Canvas/TreasureWindow(Clone)/tf_count"));
			Assert.Equal(won + 300, int.Parse(V(chest, "coins")));
			// Once it is closed, the next level is offered.
			Assert.Contains("tfLevel: Level 11", game.Do("click Canvas/TreasureWindow(Clone)/Main/buttonClose", "wait 1", "print"));
		}
	}

	[Fact]
	public void PushGiftIsGivenWhenTheMapShows()
	{
		using (SaveFile save = Save("\"lastEnterGame\":" + Today, ("daily_gift_lastPick", Today)))
		using (GameSession game = save.Launch())
		{
			string gift = game.Do("push id=1 value=300", "print", "click Canvas/Welcome/btnPlayHoriz", "print");
			Assert.Equal("5300", V(gift, "coins"));
			Assert.Contains("NotificationGift", V(gift, "dialogs"));
		}
	}

	[Fact]
	public void PayersSeeTheirPricesFromTheSessionAfterPaying()
	{
		using (SaveFile save = Save("\"lastEnterGame\":" + Today + "," + Levels(10), ("daily_gift_lastPick", Today)))
		{
			const string Price = "text Canvas/BoosterOffer(Clone)/tf_price";
			const string Board = "pick 1 Canvas/LevelStart(Clone)/boosters/Booster";
			using (GameSession game = save.Launch())
			{
				game.Do("click Canvas/StatusBar/rubysBlock", "click " + Bank + "buttonBuy");
				game.Call("Soomla.Store.SoomlaStore", "CompletePendingPurchase", "ruby_pack_5");
				string paid = game.Do("key escape", "key escape", "click Canvas/Welcome/btnPlayHoriz", "key escape", Board, "print");
				Assert.Equal("yes", V(paid, "paying"));
				Assert.Equal("900", V(paid, Price));
			}
			using (GameSession game = save.Launch())
			{
				string after = game.Do("click Canvas/Welcome/btnPlayHoriz", "key escape", Board, "print");
				Assert.Equal("1100", V(after, Price));
			}
		}
	}
}
