/*
 * Drives the level-select menu through simulated clicks and drags, and checks its cards, pages,
 * info panel, purchase prompts and the level loader's ownership check. Each test starts the player
 * afresh in a new data folder and opens the TSGLevels scene. It then reads results from the unlock
 * manager's static instance, PlayerPrefs, saved files and Program.DescribeScreen, which gives the
 * drawn screen line by line. Shows matches a substring of any described line, so each assertion
 * holds only while its text is unique on screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	const string Level3Product = "boomblastica_level3_20120124";

	/// <summary>
	/// Two frames let the scene's start code run before the click, and the manager is read from its
	/// static field after the click.
	/// </summary>
	static UnlockManager StartLevelSelect()
	{
		Play.Start();
		Engine.LoadFirstScene("TSGLevels");
		Play.Frames(2);
		Play.Click(384, 500);
		return UnlockManager.unlockManager;
	}

	static LevelSelectionReference Card(string level)
	{
		// Flattens every page of cards and takes the first whose levelScene matches; First throws
		// when no card has that scene, so a missing card fails the test instead of yielding null.
		return UnlockManager.unlockManager.selectionButtons.SelectMany(page => page).First(card => card.levelScene == level);
	}

	static bool Shows(string text)
	{
		return Program.DescribeScreen().Any(line => line.Contains(text));
	}

	[Fact]
	public void TheLevelSelectShowsEachCardByItsStateScrollsAndPages()
	{
		UnlockManager unlock = StartLevelSelect();
		// With fresh data the first level is playable, the second locked, and the third and fourth
		// purchasable, each shown by which of the card's buttons is active.
		Assert.True(Card("TSG_1").button.gameObject.active);
		Assert.True(Card("TSG_2").lockButton.gameObject.active);
		Assert.True(Card("TSG_3").purchaseButton.gameObject.active);
		Assert.True(Card("TSG_4").purchaseButton.gameObject.active);
		Assert.True(Shows("text \"Bass Attack\""));

		// Comparing heights before and after the drag checks that the list scrolled, without
		// depending on how far it moved.
		float before = Card("TSG_1").transform.position.y;
		Play.Drag(730, 790, 730, 500, 5);
		Assert.True(Card("TSG_1").transform.position.y > before);

		Play.Click(691, 61);
		Engine.RunFor(1);
		Assert.Equal(1, unlock.selectionHolder.GetComponent<LevelSelectionHolder>().dlcSelection);
		// The third argument compares the float to two decimal places.
		Assert.Equal(-0.5f, Card("TSG_1").transform.position.x, 2);
		Assert.False(Shows("text \"Bass Attack\""));
		Play.Click(77, 61);
		Engine.RunFor(1);
		Assert.True(Shows("text \"Bass Attack\""));
	}

	[Fact]
	public void APlayableCardOpensItsInfoAndTheDifficultyIsCappedAtTheUnlockedOne()
	{
		StartLevelSelect();
		// The highest difficulty is saved before the card is clicked, so it is already in place
		// when the info panel opens.
		PlayerPrefs.SetInt("TSG_1_HighestDifficulty", 1);
		Play.Click(614, 707);
		Engine.RunFor(1.2f);
		Assert.True(Shows("text \"Bass Attack\" (Level Title)"));
		Assert.True(Shows("text \"Gatling\" (Item Name)"));
		Assert.True(Shows("text \"Piano\" (Item Name)"));
		Assert.Equal("Scene1", GameObject.Find("Info Play").GetComponent<GuiButton>().stringVariable);
		Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));

		Play.Drag(400, 174, 650, 174, 20);
		Engine.RunFor(0.5f);
		Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));

		Play.Click(154, 51);
		Engine.RunFor(1);
		Assert.False(Shows("(Level Title)"));
	}

	[Fact]
	public void BuyingALevelShowsThePromptAndTheUnpaidAnswerLeavesItPurchasable()
	{
		StartLevelSelect();
		// The second click must swap the purchase prompt for the error text; once that is closed,
		// the card, LevelChecker and the saved LevelSelect.xml entry must all still mark TSG_3 as
		// unowned.
		Play.Click(614, 195);
		Assert.True(Shows("Purchasing: \\nOogie Boogie Level"));
		Play.Click(291, 368);
		Assert.True(Shows("An error occured while purchasing"));
		Assert.False(Shows("Purchasing:"));
		Play.Click(384, 430);
		Assert.False(Shows("An error occured"));
		Assert.True(Card("TSG_3").purchaseButton.gameObject.active);
		Assert.False(LevelChecker.IsLevelOwned("TSG_3"));
		Assert.Contains("prefTarget=\"TSG_3\" isFree=\"false\" isOwned=\"false\"",
			File.ReadAllText(Path.Combine(Application.persistentDataPath, "LevelSelect.xml")));
	}

	[Fact]
	public void APaidLevelDownloadsWithTheProgressBarThenShowsItsInfo()
	{
		StartLevelSelect();
		// Calling the billing listener's success callback directly with the product id takes the
		// place of a completed purchase.
		BillingListener store = (BillingListener)Object.FindObjectOfType(typeof(BillingListener));
		store.purchaseSucceeded(Level3Product);
		Assert.True(Shows("You've just purchased a level!"));
		Play.Click(384, 430);
		Assert.True(LevelChecker.IsLevelOwned("TSG_3"));
		Assert.True(Card("TSG_3").button.gameObject.active);

		Play.Click(614, 195);
		Engine.RunFor(0.5f);
		// Half a second in, some loading line must show a figure other than 0%, so progress is
		// drawn during the download.
		Assert.Contains(Program.DescribeScreen(), line => line.StartsWith("text \"Loading - ") && !line.Contains(" 0%"));
		Engine.RunFor(2.5f);
		Assert.True(Shows("text \"Oogie Boogie\" (Level Title)"));
		Assert.True(DlcManager.instance.AllBundlesCached("TSG_3", true));
	}

	[Fact]
	public void TheLoaderRefusesALevelNotOwnedAndTheSavedUnlockCountsAfterARestart()
	{
		StartLevelSelect();
		Assert.Equal("TSGTitle", ToLevelLoaderDestination("TSG_3"));
		((BillingListener)Object.FindObjectOfType(typeof(BillingListener))).purchaseSucceeded(Level3Product);
		// Restarting in the same data folder clears the static level lists, so TSG_3 passing
		// afterwards shows the purchase was read back from saved data.
		Play.Start(Engine.DataFolder);
		Assert.Equal("TSG_3", ToLevelLoaderDestination("TSG_3"));
		Assert.Equal("TSG_2", ToLevelLoaderDestination("TSG_2"));
	}

	[Fact]
	public void APopUpShownByNameReplacesTheLastAndClosesByItsButton()
	{
		StartLevelSelect();
		// The second pop-up is shown before any frame runs and must replace the first; closing it
		// must leave no current pop-up.
		PopUpManager.ShowPopUp("OpenFeintRetrieving");
		PopUpManager.ShowPopUp("OpenFeintError");
		Play.Frames(1);
		Assert.False(Shows("Getting the scores"));
		Assert.True(Shows("The scores could not be had"));
		Play.Click(384, 430);
		Assert.False(Shows("The scores could not be had"));
		Assert.Null(PopUpManager.GetCurrentPopUp());
	}

	/// <summary>
	/// Sets the destination and reads back what the loader chose, which differs from the level
	/// asked for when it is not owned.
	/// </summary>
	static string ToLevelLoaderDestination(string level)
	{
		ToLevelLoader.SetDestinationLevel(level);
		return ToLevelLoader.levelToLoad;
	}
}
