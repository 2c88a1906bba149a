/*
 * Plays boss fights in the TSG levels through the host. Each test starts with Play.Start and loads
 * a scene, then advances the clock with Engine.RunFor or Play.Frames. It reads the results from
 * the boss, the player, SongManager and the printed screen. The fight tests swap in the song
 * below, at tempo 240, where a measure lasts one second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
	// TSG_1's bosses with a song that starts on the boss's verse.
	static string Song(string boss, int measures) { return @"<song tempo=""240"">
		<weapon name=""gatling""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletA""/></tier></weapon>
		<weapon name=""seeker""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletE""/></tier></weapon>
		<weapon name=""pulse""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletD""/></tier></weapon>
		<enemy name=""enemyA"" track=""bass"" measures=""1"" beats=""0""><action time=""1:1"" type=""move"" duration=""1""/></enemy>
		<enemy name=""enemyB"" track=""bass"" measures=""1"" beats=""0""><action time=""1:1"" type=""move""/></enemy>
		<enemy name=""" + boss + @""" track=""drums"" measures=""2"" beats=""0""><action time=""1:1"" type=""move""/><action time=""1:3"" type=""spawn""/><action time=""2:1"" type=""shoot"" bulletCount=""3"" spreadAngle=""60"" fireDelayPerBeat=""0""/></enemy>
		<verse track=""verse1"" measures=""" + measures + @""" beats=""0""><action time=""1:1"" type=""spawn"" enemy=""" + boss + @""" amount=""1"" moveType=""individual"" shape=""point"" spawnPoint=""0.5,0.8""/></verse>
		<verse track=""verse2"" measures=""40"" beats=""0""><action time=""2:1"" type=""resumeFire""/></verse>
		<verse track=""verse1"" measures=""1"" beats=""0""/>
	</song>"; }

	/// <summary>
	/// songXML is set after the scene loads but before any frame runs, so the level plays this
	/// song; one second in, the boss spawned at 1:1 is on screen.
	/// </summary>
	static BossBehavior StartOnBoss(string boss, int measures = 40)
	{
		Play.Start();
		Engine.LoadFirstScene("TSG_1");
		TSGSystem.GetInstance().songXML = new TextAsset { name = "TSG_1", text = Song(boss, measures) };
		Engine.RunFor(1);
		return (BossBehavior)Object.FindObjectsOfType(typeof(BossBehavior)).First(b => ((BossBehavior)b).IsAlive());
	}

	/// <summary>
	/// Every enemyB-tagged enemy, alive or not, so callers filter by state themselves.
	/// </summary>
	static EnemyBehavior[] Minions()
	{
		return Object.FindObjectsOfType(typeof(EnemyBehavior)).Cast<EnemyBehavior>().Where(e => e.tag == "enemyB").ToArray();
	}

	static string Bar()
	{
		return Program.DescribeScreen().FirstOrDefault(line => line.StartsWith("hp bar"));
	}

	[Fact]
	public void AMidBossEntersSpawnsTakesHitsWindsDownDiesGivesItsBonusAndTheSongGoesOn()
	{
		BossBehavior piano = StartOnBoss("bossPiano");
		Assert.Equal("hp bar of \"Jiang Shikovsky\" at 100%", Bar());
		Engine.RunFor(1);
		Assert.Contains(Minions(), e => e.IsAlive());
		Assert.Equal(1, SongManager.GetCurVerse());

		// A quarter of maxHealth leaves the bar at 75%; the full maxHealth that follows covers the
		// rest.
		piano.ReduceHealth(piano.maxHealth / 4);
		Assert.Equal("hp bar of \"Jiang Shikovsky\" at 75%", Bar());
		int score = TSGSystem.player.score;
		piano.ReduceHealth(piano.maxHealth);
		Assert.Null(Bar());
		// Beating the boss first starts a wind-down: the ship stops firing and the boss stays
		// alive, not yet dying.
		Assert.False(TSGSystem.player.canFire);
		Assert.True(SongManager.IsInWindDownPhase());
		Assert.True(piano.IsAlive() && !piano.IsDying());
		// Dying begins between 1.9 and 2.2 seconds after the beating and ends within 1.5 seconds
		// more, with the 2000-point bonus added.
		Engine.RunFor(1.9f);
		Assert.False(piano.IsDying());
		Engine.RunFor(0.3f);
		Assert.True(piano.IsDying());
		Engine.RunFor(1.5f);
		Assert.False(piano.IsAlive());
		Assert.Equal(score + 2000, TSGSystem.player.score);
		Engine.RunFor(1.5f);
		Assert.Equal(2, SongManager.GetCurVerse());
		Assert.Equal("verse2", SongManager.GetBaselineSoundChannel().clip.name);
		// Verse2's resumeFire at 2:1 is one measure, so one second, into the verse, hence this
		// extra second before canFire is checked.
		Engine.RunFor(1);
		Assert.True(TSGSystem.player.canFire);
		Assert.DoesNotContain(Minions(), e => e.IsAlive() && !e.IsLeaving());

		// Brought back and beaten again, it fades its track over a new wind-down.
		piano.Revive();
		// Beaten again after two frames, the boss's track must be half a second into its fade,
		// with a volume below 0.99 but at least 0.5.
		Play.Frames(2);
		piano.ReduceHealth(piano.maxHealth);
		Engine.RunFor(0.5f);
		Assert.InRange(SongManager.soundChannelWithAudioClipDict[piano.musicBehavior.GetMusicTrack()].volume, 0.5f, 0.99f);
	}

	[Fact]
	public void ABossLosesItsLimbsOneByOneAndItsHeadEndsTheFight()
	{
		BossBehavior devil = StartOnBoss("bossGuitarDevil");
		BossLimbBehavior[] limbs = devil.GetComponentsInChildren<BossLimbBehavior>();
		BossLimbBehavior head = limbs.First(l => l.name == "Head");
		BossLimbBehavior wing = limbs.First(l => l.name == "Left Wing");
		BossLimbBehavior motor = limbs.First(l => l.name == "Left Motor");

		// Side limbs die without touching the bar, which stays at 100% until the head is hit and
		// then follows the head's health.
		wing.ReduceHealth(wing.maxHealth);
		motor.ReduceHealth(motor.maxHealth);
		Assert.False(wing.alive);
		Assert.True(devil.IsAlive() && !devil.IsDying());
		Assert.Equal("hp bar of \"Lord of Ash\" at 100%", Bar());
		head.ReduceHealth(head.maxHealth / 2);
		Assert.Equal("hp bar of \"Lord of Ash\" at 50%", Bar());
		// A shoot on a side with no limb left fires nothing and leaves the boss as it was.
		Engine.RunFor(2);
		int state = devil.actionState;
		System.Xml.XmlDocument shoot = new System.Xml.XmlDocument();
		shoot.LoadXml("<action time=\"1:1\" type=\"shoot\" limbToFire=\"lWing\"/>");
		// lWing aims at the left side, whose wing and motor were both killed above.
		devil.OnShootAction(new ActionBlueprint(shoot.DocumentElement));
		Assert.Equal(state, devil.actionState);
		head.ReduceHealth(head.maxHealth);
		Assert.True(devil.IsDying());
		Assert.All(limbs, l => Assert.False(l.alive));
		// Killing the head kills every limb, and the death then lasts between 4.5 and 5.5 seconds.
		Engine.RunFor(4.5f);
		Assert.True(devil.IsAlive());
		Engine.RunFor(1);
		Assert.False(devil.IsAlive());

		// Brought back, it dies as slowly again.
		devil.Revive();
		Engine.RunFor(1);
		head.ReduceHealth(head.maxHealth);
		Engine.RunFor(4.5f);
		Assert.True(devil.IsAlive());
	}

	[Fact]
	public void ThePaidLevelsBossesFightTheSameWayOnceBoughtAndDownloaded()
	{
		Play.Start();
		Engine.LoadFirstScene("TSGTitle");
		Play.Frames(2);
		// Pixel clicks two seconds apart lead from the title to the screen that holds the store
		// listener and the level cards used below.
		Play.Click(384, 461);
		Engine.RunFor(2);
		Play.Click(384, 500);
		foreach (string level in new[] { "TSG_3", "TSG_4" })
		{
			// The test plays the store's part: the purchase goes through.
			BillingListener store = (BillingListener)Object.FindObjectOfType(typeof(BillingListener));
			store.purchaseSucceeded(level == "TSG_3" ? "boomblastica_level3_20120124" : "boomblastica_level4_20120124");
			Play.Click(384, 430);
			if (level == "TSG_4") Play.Drag(730, 790, 730, 500, 5);
			LevelSelectionReference card = UnlockManager.unlockManager.selectionButtons[0].First(c => c.levelScene == level);
			// The button's y is a fraction of the screen, so multiplying it by Screen.height gives
			// the pixel row to click.
			Play.Click(560, card.button.transform.position.y * Screen.height);
			Engine.RunFor(3);
			// Three seconds must cover downloading and caching all of the level's bundles.
			Assert.True(DlcManager.instance.AllBundlesCached(level, true));
			ToLevelLoader.SetDestinationLevel(level);
			Engine.RunFor(1);
			Assert.Contains(Engine.log, line => line.EndsWith("scene loaded: " + level + " (additive)"));
			foreach (string tag in level == "TSG_3" ? new[] { "bossSuccubus", "bossVampOrgan" } : new[] { "bossFrost", "bossJackFrost" })
			{
				EnemyGroup group = Recycler.RecycleGroup<EnemyGroup>();
				group.Setup(tag, 1, new Vector2(384, 900));
				group.Revive();
				Engine.RunFor(1);
				BossBehavior boss = Object.FindObjectsOfType(typeof(BossBehavior)).Cast<BossBehavior>().First(b => b.tag == tag && b.IsAlive());
				Assert.StartsWith("hp bar of", Bar());
				// Bonus lines are counted before the kill, so each boss must add exactly one
				// 2000-point time bonus line, whatever earlier bosses logged.
				int bonuses = Engine.log.Count(line => line.Contains("Time bonus: 2000 points"));
				BossLimbBehavior head = boss.GetComponentsInChildren<BossLimbBehavior>().FirstOrDefault(l => l.name == "Head");
				// Bosses with a Head limb die through it, and the others take their full health.
				if (head != null) head.ReduceHealth(head.maxHealth);
				else boss.ReduceHealth(boss.maxHealth);
				Engine.RunFor(6);
				Assert.False(boss.IsAlive());
				Assert.Equal(bonuses + 1, Engine.log.Count(line => line.Contains("Time bonus: 2000 points")));
			}
			ToLevelLoader.SetDestinationLevel("TSGLevels");
			Engine.RunFor(1.5f);
		}
		Assert.DoesNotContain(Engine.log, line => line.Contains("Error"));
	}

	[Fact]
	public void TheTimeBonusRunsFromBestToWorst()
	{
		Play.Start();
		Engine.LoadFirstScene("TSG_1");
		Play.Frames(2);
		// From these cases, 16 or below gives the full 2000. 24, halfway from 16 to 32, gives 2000
		// - 950 = 1050. 40, past 32, gives the floor of 100.
		Assert.Equal(2000, BonusScoreManager.ApplyTimeBonusPoints(10, 16, 32, 2000, 100));
		Assert.Equal(2000, BonusScoreManager.ApplyTimeBonusPoints(16, 16, 32, 2000, 100));
		Assert.Equal(1050, BonusScoreManager.ApplyTimeBonusPoints(24, 16, 32, 2000, 100));
		Assert.Equal(100, BonusScoreManager.ApplyTimeBonusPoints(40, 16, 32, 2000, 100));
		// Each call adds its result to the score: 2000 + 2000 + 1050 + 100 = 5150.
		Assert.Equal(5150, TSGSystem.player.score);
	}

	class CountedWaves : FiringSequence
	{
		public int fired;
		/// <summary>
		/// Counts waves in place of firing them, so no bullets spawn.
		/// </summary>
		public override void FireWave(string projectileName, int bullets, float spread, float fireAngle, bool targetPlayer, bool fireClockwise) { fired++; }
	}

	[Fact]
	public void AFanWithNoDelaySpreadsItsWavesOverItsDuration()
	{
		Play.Start();
		Engine.LoadFirstScene("TSG_1");
		Play.Frames(2);
		CountedWaves fan = new CountedWaves();
		fan.Setup("bulletA", 6, 1, FiringSequence.TARGETEDSTREAM, Vector3.zero, 60, 2, fireDelay: 0);
		while (fan.UpdateSequence()) Engine.RunFor(0.02f);
		Assert.InRange(fan.fired, 2, 3);
	}
}
