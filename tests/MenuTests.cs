/*
 * Checks the main menu, character carousel, shop, dialogs and saving by running the game as its
 * own process through Game. Each test seeds a save file or prefs in the test's data folder and
 * plays a script whose ';' separate the command lines. It then reads the printed labels, the list
 * after "open: ", the account line and the save file. Calling Play twice on one Game reuses its
 * data folder, which is how tests see what lasts to the next start. One test reaches a non-public
 * nested binder of Account by reflection instead of running the game.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Prefix for a message sent to the object named Main Screen; each test appends the handler
	/// name and any arguments.
	/// </summary>
	const string Menu = "send \"Main Screen\" ";
	// "send X Probe" prints "No active object X" when X is hidden (an error line when it is shown).

	[Fact]
	public void TheCarouselTellsPlayOrPriceAndBuysAnAffordableCharacterWithoutStartingARun()
	{
		// Exactly the price: buying is allowed at equal coins.
		Game game = new Game(new AccountStorableData { coins = "7000" });

		// Character 2's price of 20000 is above the 7000 coins, and character 1's is exactly 7000.
		// So the two shows print Need 20000 and Buy for 7000, and Start then buys character 1,
		// leaving 0 coins.
		game.Play("wait 0.5;select 2;show;select 1;show;" + Menu + "OnStartGamePressed;wait 0.5;show");

		Assert.Contains("label Play Label: Need 20000 coins", game.Output);
		Assert.Contains("label Play Label: Buy for 7000", game.Output);
		Assert.Contains("[Flurry] CharacterBought {Character=", game.Output);
		Assert.Equal("Play", game.Label("Play Label"));
		Assert.Equal(0, game.Account("coins"));
		// No pause panel in the open list shows that buying did not also start a run.
		Assert.DoesNotContain("Pause Panel", game.Open);
		Assert.Contains(1, game.Save.unlockedUnits);
		Assert.Equal(1, game.Save.playerIndex);
	}

	[Fact]
	public void AShortPurseOffersThePremiumTabOfTheShop()
	{
		// One coin below character 1's price of 7000, so Start asks to go to the shop instead of
		// buying.
		Game game = new Game(new AccountStorableData { coins = "6999" });

		game.Play("wait 0.5;select 1;" + Menu + "OnStartGamePressed;show;send Dialog OkPressed;wait 1;show;"
			+ "send \"Premium Panel\" Probe;send \"Back Button\" Probe");

		Assert.Contains("label Dialog Label: Not enough coins. Get more in the shop?", game.Output);
		Assert.Equal(6999, game.Account("coins"));
		Assert.Contains("Shop", game.Open);
		Assert.DoesNotContain("Dialog", game.Open);
		Assert.DoesNotContain("No active object Premium Panel", game.Output);
		Assert.Contains("No active object Back Button", game.Output);
		Assert.Equal(new[] { 0 }, game.Save.unlockedUnits);
	}

	[Fact]
	public void TheShopOpensOnItsFirstTabSwitchesTabsAndCloses()
	{
		Game game = new Game();

		game.Play("wait 0.5;" + Menu + "OnShopPressed;send \"Upgrades Panel\" Probe;send \"Back Button\" Probe;"
			+ "send Shop ActivatePanel 2;send \"Upgrades Panel\" Probe;send \"Dice Panel\" Probe;send Shop OnClosePressed;wait 1;show");

		// Only the second probe of Upgrades Panel, after ActivatePanel 2, finds it hidden. Back
		// Button and Dice Panel are shown, so their probes print an error line rather than No
		// active.
		Assert.Equal(new[] { "No active object Upgrades Panel" }, Array.FindAll(game.Output.Split('\n'), l => l.StartsWith("No active")));
		Assert.DoesNotContain("Shop", game.Open);
	}

	[Fact]
	public void BuyingADiceTakesItsPriceOpensTheDiceAndCountsForMission3()
	{
		Game game = new Game(new AccountStorableData { coins = "1000", missionStep = 3 });

		game.Play("wait 0.5;" + Menu + "OnShopPressed;send Shop OnBuyDicePressed;wait 0.5;show;pause");

		Assert.Equal(0, game.Account("coins"));
		Assert.Contains("Dice", game.Open);
		Assert.Equal(1, game.Save.missionsTasksValues[0]);
	}

	[Fact]
	public void AShortPurseInTheShopOnlyNotifiesAndTheNotificationHidesAfter3Seconds()
	{
		Game game = new Game(new AccountStorableData { coins = "999", missionStep = 3 });

		// With 999 coins the dice's price of 1000 is one short. The notification is still shown at
		// 2.9 s and gone by 3.1 s.
		game.Play("wait 0.5;" + Menu + "OnShopPressed;send Shop OnBuyDicePressed;wait 2.9;show;wait 0.2;show;pause");

		Assert.Contains("label Notification Label: Not enough coins. Get more in the shop?", game.Output);
		Assert.DoesNotContain("Notification Label", game.Open);
		Assert.DoesNotContain("Dice", game.Open);
		Assert.Equal(999, game.Account("coins"));
		Assert.Equal(0, game.Save.missionsTasksValues[0]);
	}

	[Fact]
	public void TheMenuShowsTheLocalisedTitleAndTheFrameRate()
	{
		Game game = new Game();

		game.Play("wait 0.5;show");

		Assert.Equal("Play", game.Label("Title Label"));
		Assert.Equal("50", game.Label("FPS Label"));
	}

	[Fact]
	public void TheSoundSettingFlipsAndLastsToTheNextStart()
	{
		Game game = new Game();
		string press = "wait 0.5;" + Menu + "OnSoundPressed \"Sound Button\"";

		game.Play(press);
		Assert.Equal("0", game.Prefs["isSfxEnabled"]);

		// The same data folder keeps prefs.txt, so the second start reads 0 and the press turns
		// sound back on.
		game.Play(press);
		Assert.Equal("1", game.Prefs["isSfxEnabled"]);
	}

	[Fact]
	public void TheQuitPromptEndsTheProgramOnOkAndClosesOnClose()
	{
		Game game = new Game();

		game.Play("wait 0.5;" + Menu + "OnClosePressed;show;send Dialog OkPressed;show");

		Assert.Equal("Do you really want to quit?", game.Label("Dialog Label"));
		// Nothing follows the echoed OK command, so the last show never ran: OK on the quit prompt
		// ended the process.
		Assert.EndsWith("> send Dialog OkPressed", game.Output.TrimEnd());

		// Closed, the prompt forgets its quit: the next dialog's OK opens the shop.
		game.Play("wait 0.5;" + Menu + "OnClosePressed;send Dialog ClosePressed;wait 1;select 1;" + Menu + "OnStartGamePressed;send Dialog OkPressed;wait 1;show");

		Assert.Contains("Shop", game.Open);
		Assert.DoesNotContain("Dialog", game.Open);
	}

	[Fact]
	public void ARunsCoinsAndBestScoreAreThereOnTheNextStart()
	{
		Game game = new Game();

		game.Play("wait 0.5;" + Menu + "OnStartGamePressed;wait 13;send \"Game Over\" OnClosePressed;wait 1;show");
		int coins = game.Account("coins"), best = game.Account("best");
		// A second start on the same folder must read back the coins and best score that the first
		// one saved.
		game.Play("wait 0.5;show");

		Assert.True(coins > 0 && best > 0);
		Assert.Equal(coins, game.Account("coins"));
		Assert.Equal(best, game.Account("best"));
	}

	[Fact]
	public void TheSavesBinderAllowsOnlyTheAccountsTypes()
	{
		// The binder's constructor is not public, so it is made with nonPublic set to true.
		SerializationBinder binder = (SerializationBinder)Activator.CreateInstance(typeof(Account).GetNestedType("SaveDataBinder", BindingFlags.NonPublic), true);
		Type data = typeof(AccountStorableData);

		Assert.Equal(data, binder.BindToType(data.Assembly.FullName, data.FullName));
		Assert.Throws<SerializationException>(() => binder.BindToType(typeof(Hashtable).Assembly.FullName, typeof(Hashtable).FullName));
	}

	[Fact]
	public void ASaveOfAnotherTypeGivesAFreshAccountThatSavesAgain()
	{
		Game game = new Game();
		using (FileStream file = File.Create(Path.Combine(game.Data, "savegoat.ass")))
			new BinaryFormatter().Serialize(file, new Hashtable { { "coins", "9000" } });

		game.Play("wait 0.5;show;send GameController ShowCoinsRewardedVideo;pause");
		Assert.Equal(0, game.Account("coins"));
		Assert.Equal(5, game.Account("hearts"));
		game.Play("wait 0.5;show");

		Assert.Equal(5000, game.Account("coins"));
	}
}
