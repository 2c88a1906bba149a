/*
 * Plays level TSG_1 and the scoreboard scene with chosen scores, and checks ranking, saved local
 * and leaderboard scores, unlocks and how the scoreboard lays out rows. PlayToTheEnd swaps in a
 * short song and writes score and kills straight onto the player before the end, so the results
 * screen ranks known values. The other tests call HighScore, LocalScoresManager and
 * ScoreboardManager directly. They reach private static rank state by reflection and read back
 * PlayerPrefs keys and the texts those components draw.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScoreTests
{
	/// <summary>
	/// Every weapon tier lasts one measure and shoots once at 1:1, and the two verses last two
	/// measures and one measure.
	/// </summary>
	const string ShortSong = @"<song tempo=""480"">
		<weapon name=""gatling""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletA""/></tier></weapon>
		<weapon name=""seeker""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletE""/></tier></weapon>
		<weapon name=""pulse""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletD""/></tier></weapon>
		<verse track=""verse1"" measures=""2"" beats=""0""/>
		<verse track=""verse2"" measures=""1"" beats=""0""/>
	</song>";

	// Plays TSG_1 with a short song to its end, with the score it makes.
	static void PlayToTheEnd(int score, int kills, int difficulty)
	{
		// Difficulty is set before the scene loads, and the song is replaced after loading but
		// before any frame runs.
		PlayerPrefs.SetInt("Difficulty", difficulty);
		Engine.LoadFirstScene("TSG_1");
		TSGSystem.GetInstance().songXML = new TextAsset { name = "TSG_1", text = ShortSong };
		Play.Frames(2);
		// Score and kills are written after two frames, and the following two seconds must carry
		// the level to its results.
		TSGSystem.player.score = score;
		TSGSystem.player.kills = kills;
		Engine.RunFor(2);
	}

	static bool Shows(string text)
	{
		return Program.DescribeScreen().Any(line => line.Contains(text));
	}

	[Fact]
	public void ALevelsEndRanksTheScoreKeepsItLocallyAndOnTheLeaderboardAndTheScoreboardShowsBoth()
	{
		Play.Start();
		PlayToTheEnd(500, 5, 0);
		Assert.True(Shows("text \"First!\" (Your Rank)"));
		// A death after the song is over records nothing more.
		TSGSystem.player.ReduceHealth(100);
		Engine.RunFor(3);
		Assert.True(TSGSystem.player.IsDying());
		Assert.True(Shows("text \"500\\n0\\n0\" (Top Scores)"));
		// A single local entry shows the death after the end added nothing.
		Assert.Single(PlayerPrefsX.GetIntArray("TSG_1_LOCAL_Score"));
		// A lower second score must rank Second! and list 500, 300 and 0, so top scores carry over
		// between runs through PlayerPrefs.
		PlayToTheEnd(300, 9, 1);
		Engine.RunFor(1.5f);
		Assert.True(Shows("text \"Second!\" (Your Rank)"));
		Assert.True(Shows("text \"500\\n300\\n0\" (Top Scores)"));
		Assert.True(Shows("text \"Unlo"));
		Assert.Equal(1, PlayerPrefs.GetInt("TSG_1_HighestDifficulty"));
		Assert.Equal(1, PlayerPrefs.GetInt("TSG_2Unlock"));
		Assert.Contains(Engine.log, line => line.Contains("Achievement to share: I unlocked Hard difficulty!"));

		Engine.LoadFirstScene("TSGScoreboard");
		Play.Frames(2);
		Assert.True(Shows("text \"Local Player\\n\\n\" (Name Column)"));
		Assert.True(Shows("text \"500\\n\\n\" (Score Column)"));
		Assert.True(Shows("text \"300\\n\\n\" (Score Alternate)"));
		Assert.True(Shows("texture medium star"));
		// The click must switch the board to the Local list, with the kills of both runs in the
		// main and alternate columns, 5 and then 9.
		Play.Click(538, 952);
		Assert.True(Shows("text \"Local\" (List Type)"));
		Assert.True(Shows("text \"1\\n\\n\" (Level Column)"));
		Assert.True(Shows("text \"5\\n\\n\" (Kills Column)"));
		Assert.True(Shows("text \"9\\n\\n\" (Kills Alternate)"));
	}

	[Fact]
	public void TheTopThreeTakesAnEqualScoreWithAsManyKillsAboveTheOldOne()
	{
		Play.Start();
		Engine.LoadFirstScene("TSG_1");
		Play.Frames(2);
		HighScore high = TSGSystem.GetInstance().highScore;
		// Two entries of 100 with 3 kills both rank First!, so a tie with as many kills goes above
		// the old one. Next, 100 with 2 kills falls to third, and 50 misses the top three, which
		// leaves slot three at 100 and 2.
		high.SetScores(100, 3);
		high.SetScores(100, 3);
		Assert.Equal("First!", high.result_rank.text);
		high.SetScores(100, 2);
		Assert.Equal("Third!", high.result_rank.text);
		high.SetScores(50, 9);
		Assert.Equal("No Rank.", high.result_rank.text);
		Assert.Equal(100, PlayerPrefs.GetInt("TSG_1Score3"));
		Assert.Equal(2, PlayerPrefs.GetInt("TSG_1Kill3"));
	}

	[Fact]
	public void TheLocalTableKeepsItsFiftyBestInOrderAndNamesTheRank()
	{
		Play.Start();
		LocalScoresManager local = new GameObject("local").AddComponent<LocalScoresManager>();
		OpenFeintController.openFeint = new OpenFeintFacade();
		// The 51 scores from 10 to 510 trim to the 50 from 20 up. Adding 255 trims the table again
		// to 30 up, and the 26 scores above 255 make it 27th.
		for (int i = 1; i <= 51; i++) local.ProcessNewScore("P" + i, "TSG_1", i * 10, i, 0);
		local.ProcessNewScore("Mid", "TSG_1", 255, 1, 2);
		int[] scores = PlayerPrefsX.GetIntArray("TSG_1_LOCAL_Score");
		Assert.Equal(50, scores.Length);
		Assert.Equal(scores.OrderBy(s => s), scores);
		Assert.Equal(30, scores[0]);
		Assert.Equal("27th", LocalScoresManager.ReturnPlayerPosition());

		// With 120 scores, setting the private rank to 120 minus r plus 1 must read as place r, so
		// the field counts from the lowest score. The cases cover the st, nd and rd endings and
		// the th that 11 and 112 take.
		System.Reflection.FieldInfo rank = typeof(LocalScoresManager).GetField("_playerRank", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		LocalScoresManager._scoreList.Clear();
		LocalScoresManager._scoreList.AddRange(Enumerable.Range(0, 120));
		string[] expected = { "1st", "2nd", "3rd", "11th", "22nd", "112th" };
		int[] ranks = { 1, 2, 3, 11, 22, 112 };
		for (int i = 0; i < ranks.Length; i++)
		{
			rank.SetValue(null, 120 - ranks[i] + 1);
			Assert.Equal(expected[i], LocalScoresManager.ReturnPlayerPosition());
		}
	}

	[Fact]
	public void TheGlobalScoresStringGivesNameLevelScoreAndDifficultyPerRow()
	{
		Play.Start();
		OpenFeintController.openFeint = new OpenFeintFacade();
		Engine.LoadFirstScene("TSGScoreboard");
		Play.Frames(1);
		ScoreboardManager manager = (ScoreboardManager)Object.FindObjectOfType(typeof(ScoreboardManager));
		// Rows are split by colons, and name and value by a comma. The long name is cut to 13
		// characters. The trailing digits of 123423 and 99912 give scores 1234 and 999 and levels
		// 2 and 1, with the first row in the main columns and the second in the alternate ones.
		manager.GatherAndDrawGlobals("An extremely long name,123423:Bob,99912");
		Play.Frames(1);
		Assert.Equal("1\n\n", manager.global_ranksData.text);
		Assert.Equal("An extremely \n\n", manager.global_namesData.text);
		Assert.Equal("2\n\n", manager.global_levelData.text);
		Assert.Equal("1234\n\n", manager.global_scoreData.text);
		Assert.Equal("Bob\n\n", manager.globalAlternater.names.text);
		Assert.Equal("1\n\n", manager.globalAlternater.levels.text);
		Assert.Equal("999\n\n", manager.globalAlternater.scores.text);
		string[] stars = Program.DescribeScreen().Where(line => line.Contains(" star ")).ToArray();
		Assert.Contains(stars, line => line.StartsWith("texture crazy star"));
		Assert.Contains(stars, line => line.StartsWith("texture hard star"));

		// A name with a comma or colon keeps its own row; a leaderboard with no scores draws none.
		AndroidJavaObject user = new AndroidJavaObject(new System.Collections.Generic.Dictionary<string, object> { { "name", "Jo, the: Best" } });
		// The comma and colon in the name must come out as spaces, and the score 5021 as 50.
		AndroidJavaObject entry = new AndroidJavaObject(new System.Collections.Generic.Dictionary<string, object> { { "user", user }, { "score", 5021L } });
		manager.GatherAndDrawGlobals(manager.ParseAndroidHighScores(new AndroidJavaObject(new System.Collections.Generic.List<object> { entry })));
		Assert.Equal("Jo  the  Best\n\n", manager.global_namesData.text);
		Assert.Equal("50\n\n", manager.global_scoreData.text);
		// An empty string must clear the columns rather than draw a row.
		manager.GatherAndDrawGlobals("");
		Assert.Equal("", manager.global_ranksData.text);
	}
}
