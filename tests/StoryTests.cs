/*
 * Runs the cutscene and credits scenes from a fresh start. It checks how panel text is typed,
 * coloured and advanced by clicks, and where each scene leads when it ends. StartCutscene loads
 * Scene1 and finds its script component after two frames. The credits tests read the component's
 * parsed line list, and one swaps in malformed XML before any frame runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests
{
	static ScriptSystem StartCutscene()
	{
		Play.Start();
		Engine.LoadFirstScene("Scene1");
		Play.Frames(2);
		return (ScriptSystem)Object.FindObjectOfType(typeof(ScriptSystem));
	}

	[Fact]
	public void ACutsceneTypesItsPanelsAClickHurriesAndAdvancesAndTheLevelLoadsThroughTheLoader()
	{
		ScriptSystem script = StartCutscene();
		// After 0.3 seconds the top text is only partly typed; the first click must complete it,
		// and the second must move on to the next panel.
		Engine.RunFor(0.3f);
		Assert.NotEqual("", script.topText.text);
		Assert.True(script.topText.text.Length < "The city went quiet.\nSomeone stole the beat.\n".Length);
		Play.Click(384, 500);
		Assert.Equal("The city went quiet.\nSomeone stole the beat.\n", script.topText.text);
		Play.Click(384, 500);
		Engine.RunFor(0.5f);
		Assert.StartsWith("You!", script.topText.text);

		// Each pass clicks twice, to finish and then advance a panel, and stops after six passes
		// or once the scene changes, so the exact panel count does not matter.
		for (int panel = 0; panel < 6 && Application.loadedLevelName == "Scene1"; panel++)
		{
			Play.Click(384, 500);
			Play.Click(384, 500);
			Engine.RunFor(0.6f);
		}
		Engine.RunFor(0.5f);
		Assert.Contains(Engine.log, line => line.EndsWith("scene loaded: BlankLoader"));
		Assert.Contains(Engine.log, line => line.EndsWith("scene loaded: TSG_1 (additive)"));
		Assert.NotNull(TSGSystem.GetInstance());
	}

	[Fact]
	public void APanelPairFillsBothTextsInTheirColoursAndRgbaValuesWork()
	{
		ScriptSystem script = StartCutscene();
		Assert.Equal(new Color(251f / 255, 161f / 255, 191f / 255, 1), script.topText.material.color);
		Play.Click(384, 500);
		Play.Click(384, 500);
		Engine.RunFor(0.5f);
		Play.Click(384, 500);
		// Three clicks finish the first panel, then advance to and finish the second, which fills
		// both texts.
		Assert.Equal("You! Give us back our rhythm!\n", script.topText.text);
		Assert.Equal("Come and take it, if you can keep time.\n", script.botText.text);
		Assert.Equal(new Color(251f / 255, 161f / 255, 191f / 255, 1), script.topText.material.color);
		Assert.Equal(new Color(64f / 255, 224f / 255, 208f / 255, 1), script.botText.material.color);
		Play.Click(384, 500);
		Engine.RunFor(1);
		Assert.Equal(new Color(1, 235f / 255, 4f / 255, 1), script.topText.material.color);
		// The third panel's own action has no border, though the second panel's second has one.
		Assert.Same(script.empty, script.borderGUI.texture);
	}

	[Fact]
	public void TheCreditsRollEveryLineAndReturnToTheTitle()
	{
		Play.Start();
		Engine.LoadFirstScene("TSGCredits");
		Play.Frames(2);
		CreditsRolling credits = (CreditsRolling)Object.FindObjectOfType(typeof(CreditsRolling));
		// Twelve lines are parsed, with the first, third and fourth in the big, medium and small
		// fonts; 21 seconds must be enough for the roll to load the title.
		Assert.Equal(12, credits.textList.Count);
		Assert.Equal("Thanks for playing!", credits.textList.Last().text);
		Assert.Equal("Font Big", credits.textList[0].font.name);
		Assert.Equal("Font Medium", credits.textList[2].font.name);
		Assert.Equal("Font Small", credits.textList[3].font.name);
		Engine.RunFor(21);
		Assert.Equal("TSGTitle", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsWithABadLineRollNothing()
	{
		Play.Start();
		Engine.LoadFirstScene("TSGCredits");
		CreditsRolling credits = (CreditsRolling)Object.FindObjectOfType(typeof(CreditsRolling));
		// The XML is replaced before any frame runs; the bad line must log a FormatException,
		// leave no lines and keep the scene on the credits.
		credits.creditsXML = new TextAsset { name = "Credits", text = "<Root><Credits><Line text=\"Thanks\" font=\"big\"/></Credits></Root>" };
		Play.Frames(3);
		Assert.Contains(Engine.log, line => line.Contains("FormatException"));
		Assert.Empty(credits.textList);
		Assert.Equal("TSGCredits", Application.loadedLevelName);
	}
}
