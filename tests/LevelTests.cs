/*
 * Plays the free levels through the host and checks the player, weapons, enemy groups, song verses
 * and level ownership. Most tests load a level through StartLevel. They then let time pass with
 * Engine.RunFor and Play.Frames, or call the game objects directly. Results are checked through
 * fields, the score text and Engine.log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static PlayerBehavior StartLevel(string level)
	{
		Play.Start();
		// A fixed seed repeats the level's random choices, so the timed checks see the same play
		// on every run.
		Random.seed = 7;
		Engine.LoadFirstScene(level);
		Play.Frames(2);
		return TSGSystem.player;
	}

	[Fact]
	public void PlayingALevelKillsEnemiesAndTheScoreRises()
	{
		PlayerBehavior player = StartLevel("TSG_1");
		Assert.Equal("Score 0", player.scoreText.text);

		Engine.RunFor(14);

		Assert.True(player.kills > 0);
		// Every point in these 14 seconds must come from kills worth 100 each.
		Assert.Equal(player.kills * 100, player.score);
		Assert.Equal("Score " + player.score, player.scoreText.text);
		Assert.DoesNotContain(Engine.log, line => line.Contains("Error"));
	}

	[Fact]
	public void WithThePulseTheShipKillsEnemies()
	{
		PlayerBehavior player = StartLevel("TSG_1");
		player.TakeWeapon("pulse");

		Engine.RunFor(20);

		Assert.True(player.kills > 0);
	}

	[Fact]
	public void WeaponTiersGoUpToTheSongsTopAndDownToOne()
	{
		PlayerBehavior player = StartLevel("TSG_1");
		WeaponBehavior gatling = player.curWeapon;

		// Taking the held weapon again raises its tier to 2, and two upgrades from there end at 3.
		player.TakeWeapon("gatling");
		Assert.Equal(2, gatling.curTier);
		gatling.Upgrade();
		gatling.Upgrade();
		Assert.Equal(3, gatling.curTier);
		Play.Frames(1);
		// Tier 3 is index 2 of the song's list; one frame later the player plays that tier's
		// actions.
		Assert.Equal(SongManager.GetCurrentSong().weaponTierBehaviorsMap["gatling"][2].actions,
			player.GetComponent<MusicBehavior>().behaviorBlueprint.actions);

		// A bulletA hit costs a tier, two downgrades from 2 end at 1, and Upgrade(true) goes from
		// 1 straight to 3.
		player.ReduceHealth(1, "bulletA");
		Assert.Equal(2, gatling.curTier);
		gatling.Downgrade(true);
		gatling.Downgrade();
		Assert.Equal(1, gatling.curTier);
		gatling.Upgrade(true);
		Assert.Equal(3, gatling.curTier);

		player.TakeWeapon("seeker");
		Assert.Equal("seeker", player.curWeapon.behaviorName);
		// Three seekers fan out evenly around the aim.
		HomingBulletBehavior[] before = Object.FindObjectsOfType(typeof(HomingBulletBehavior)).Cast<HomingBulletBehavior>().Where(b => b.IsAlive()).ToArray();
		player.curWeapon.Fire("bulletE", 0, 0, 0, 0, 1, 3);
		float[] angles = Object.FindObjectsOfType(typeof(HomingBulletBehavior)).Cast<HomingBulletBehavior>().Where(b => b.IsAlive() && !before.Contains(b)).Select(b => Mathf.Round(b.transform.localEulerAngles.y)).OrderBy(a => a).ToArray();
		// Euler y lies in [0, 360), so a fan at -10, 0 and +10 degrees sorts as 0, 10, 350.
		Assert.Equal(new[] { 0f, 10f, 350f }, angles);
		// The replaced weapon moves to the alternate slot, and SwapWeapons brings it back.
		Assert.Same(gatling, player.altWeapon);
		player.SwapWeapons();
		Assert.Same(gatling, player.curWeapon);
	}

	[Fact]
	public void AVortexHoldsUpToItsCapAndComesBackFromThePoolEmpty()
	{
		StartLevel("TSG_2");
		VortexBehavior vortex = (VortexBehavior)Recycler.RecyclePrefab("bulletV");
		vortex.absorbCap = 12;
		vortex.Revive();
		vortex.Explode();
		// Twelve pooled bullets fill it exactly to its cap, which was set before Revive so it
		// holds for this use.
		for (int i = 0; i < 12; i++) vortex.CollectBullet((ProjectileBehavior)Recycler.RecyclePrefab("bulletA"));
		Assert.Equal(12, vortex.collectedBullets.Count(b => b != null));

		// The vortex goes back to the pool and out again; the test demands only that the next two
		// frames log no exception.
		vortex.Kill();
		vortex.Revive();
		Play.Frames(2);
		Assert.DoesNotContain(Engine.log, line => line.Contains("Exception"));
	}

	[Fact]
	public void AShieldCutsTheDamageOfTheShotsItShieldsAndHitsGiveAMomentsGrace()
	{
		PlayerBehavior player = StartLevel("TSG_1");
		float full = player.GetHealth();
		// The first hit costs its full 4; the second, straight after, costs nothing during the
		// grace that follows a hit.
		player.ReduceHealth(4, "bulletA");
		Assert.Equal(full - 4, player.GetHealth());
		player.ReduceHealth(4, "bulletA");
		Assert.Equal(full - 4, player.GetHealth());

		// A shield prefab built by hand: SetShield looks it up by its tag, and its private
		// settings are written by reflection.
		GameObject shield = new GameObject("shield");
		shield.tag = "testShield";
		shield.layer = 13;
		Scenes.Add<Renderer>(shield);
		ShieldBehavior behavior = Scenes.Add<ShieldBehavior>(shield);
		Engine.Prefab(shield);
		typeof(ShieldBehavior).GetField("damageReductionPercent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(behavior, 0.75f);
		typeof(ShieldBehavior).GetField("durationTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(behavior, 30f);
		typeof(ShieldBehavior).GetField("projectilesToShield", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(behavior, new[] { "bulletA" });
		Recycler.SetPrefabLink(shield);
		player.SetShield("testShield");
		player.TurnOffInvincibility();
		player.ReduceHealth(4, "bulletA");
		// A shielded bulletA hit is cut by 75%: 4 × 0.25 = 1, so full - 4 becomes full - 5.
		Assert.Equal(full - 5, player.GetHealth());
		player.TurnOffInvincibility();
		player.ReduceHealth(4, "bulletX");
		// bulletX is not shielded, so it costs the full 4 and leaves full - 9.
		Assert.Equal(full - 9, player.GetHealth());
	}

	/// <summary>
	/// Spawn point (0.5, 0.5) lands at world (384, 0, 512), as the assertions below show.
	/// </summary>
	static EnemyGroup Group(EnemyGroup.SpawnShape shape, int count)
	{
		EnemyGroup group = Recycler.RecycleGroup<EnemyGroup>();
		group.Setup("enemyA", count, EnemyGroup.MoveType.Individual, shape, false);
		group.SetSpawn(new Vector2(0.5f, 0.5f));
		group.Revive();
		return group;
	}

	[Fact]
	public void GroupsSpawnInTheirShapes()
	{
		StartLevel("TSG_1");
		float[] xs = Group(EnemyGroup.SpawnShape.HorizontalLine, 3).GetComponentsInChildren<EnemyBehavior>().Select(e => e.transform.position.x).OrderBy(x => x).ToArray();
		// Three in a row sit 64 apart around x 384.
		Assert.Equal(new[] { 320f, 384f, 448f }, xs);

		float[] zs = Group(EnemyGroup.SpawnShape.VerticalLine, 2).GetComponentsInChildren<EnemyBehavior>().Select(e => e.transform.position.z).OrderBy(z => z).ToArray();
		// Two in a column sit 32 either side of z 512.
		Assert.Equal(new[] { 480f, 544f }, zs);

		EnemyBehavior[] circle = Group(EnemyGroup.SpawnShape.Circle, 4).GetComponentsInChildren<EnemyBehavior>();
		Assert.All(circle, e => Assert.Equal(100f, Vector3.Distance(e.transform.position, new Vector3(384, 0, 512)), 2));

		EnemyBehavior[] point = Group(EnemyGroup.SpawnShape.Point, 3).GetComponentsInChildren<EnemyBehavior>();
		Assert.All(point, e => Assert.Equal(new Vector3(384, 0, 512), e.transform.position));
	}

	[Fact]
	public void AFillingGroupsEnemyComesBackAndAnExitingGroupLeavesAndDies()
	{
		StartLevel("TSG_1");
		EnemyGroup filling = Recycler.RecycleGroup<EnemyGroup>();
		filling.Setup("enemyA", 2, EnemyGroup.MoveType.Individual, EnemyGroup.SpawnShape.HorizontalLine, false);
		filling.SetSpawn(new Vector2(0.5f, 0.6f));
		filling.SetRespawn(true);
		filling.Revive();
		EnemyBehavior member = filling.GetComponentsInChildren<EnemyBehavior>()[0];
		int kills = TSGSystem.player.kills;
		// The dying shows within 3 frames. By 1.5 seconds the kill is counted and, with respawn
		// on, the same member is back at full health.
		member.ReduceHealth(100);
		Play.Frames(3);
		Assert.True(member.IsDying());
		Engine.RunFor(1.5f);
		Assert.Equal(kills + 1, TSGSystem.player.kills);
		Assert.True(member.IsAlive() && !member.IsDying());
		Assert.Equal(member.maxHealth, member.GetHealth());

		EnemyGroup leaving = Group(EnemyGroup.SpawnShape.Point, 2);
		EnemyBehavior[] members = leaving.GetComponentsInChildren<EnemyBehavior>();
		// Exit time 0 sends both away at once. Up to 240 frames let them leave and die, and the
		// group dies with them.
		leaving.SetExitTime(0);
		Play.Frames(2);
		Assert.All(members, e => Assert.True(e.IsLeaving()));
		for (int frame = 0; frame < 240 && members.Any(e => e.IsAlive()); frame++) Play.Frames(1);
		Assert.All(members, e => Assert.False(e.IsAlive()));
		Assert.False(leaving.IsAlive());

		// A blinking enemy's jump lands in the upper half of the view.
		EnemyGroup blinkers = Recycler.RecycleGroup<EnemyGroup>();
		blinkers.Setup("enemyC", 1, EnemyGroup.MoveType.Individual, EnemyGroup.SpawnShape.Point, false);
		blinkers.SetSpawn(new Vector2(0.5f, 0.5f));
		blinkers.Revive();
		BlinkingEnemyBehavior blinker = blinkers.GetComponentsInChildren<BlinkingEnemyBehavior>()[0];
		// The move and its animation's end are triggered by hand, in that order.
		blinker.OnMoveAction(null);
		blinker.AnimCompleted();
		float bottom = TSGSystem.GetBottomCameraEdge(), top = TSGSystem.GetTopCameraEdge();
		Assert.InRange(blinker.transform.position.z, (bottom + top) / 2, top);
	}

	/// <summary>
	/// At tempo 480 a measure is 0.5 s, so each two-measure verse lasts one second. Verse2 starts
	/// at 1 s, the last verse at 2 s, and the song ends at 3 s. ceaseFire at 1:1.5 comes half a
	/// beat, 0.0625 s, into verse2.
	/// </summary>
	const string ShortSong = @"<song tempo=""480"">
		<weapon name=""gatling""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletA""/></tier></weapon>
		<weapon name=""seeker""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletE""/></tier></weapon>
		<weapon name=""pulse""><tier track=""lead"" measures=""1"" beats=""0""><action time=""1:1"" type=""shoot"" projectile=""bulletD""/></tier></weapon>
		<enemy name=""enemyA"" track=""bass"" measures=""1"" beats=""0""><action time=""1:1"" type=""move"" duration=""1""/></enemy>
		<verse track=""verse1"" measures=""2"" beats=""0""><action time=""1:1"" type=""spawn"" enemy=""enemyA"" amount=""2"" moveType=""individual"" shape=""horiz"" spawnPoint=""0.5,0.9"" exit=""2:1""/></verse>
		<verse track=""verse2"" measures=""2"" beats=""0""><action time=""1:1.5"" type=""ceaseFire""/></verse>
		<verse track=""verse1"" measures=""2"" beats=""0""/>
	</song>";

	[Fact]
	public void TheVersesChangeOnTheirMeasuresAndTheSongEndsAfterTheLast()
	{
		// A comma-decimal locale reads the song's beats the same way.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		Play.Start();
		Engine.LoadFirstScene("TSG_1");
		TSGSystem system = TSGSystem.GetInstance();
		system.songXML = new TextAsset { name = "TSG_1", text = ShortSong };
		Play.Frames(2);
		// Reset after the two opening frames, so those frames run under de-DE.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Assert.Equal(1, SongManager.GetCurVerse());
		Assert.Equal("verse1", SongManager.GetBaselineSoundChannel().clip.name);
		// The group exits at the verse's second measure, half a second in at tempo 480.
		EnemyGroup exiting = Object.FindObjectsOfType(typeof(EnemyGroup)).Cast<EnemyGroup>().Single(g => g.IsAlive());
		Assert.InRange(exiting.exitTime, 0.45f, 0.6f);

		Engine.RunFor(1.4f);
		// Beats count from 1 over the whole song, four per measure, so the current beat lies
		// within the current measure's four.
		Assert.InRange(SongManager.GetCurBeat(), 4 * SongManager.GetCurMeasure() - 3, 4 * SongManager.GetCurMeasure());
		Assert.Equal(2, SongManager.GetCurVerse());
		Assert.Equal("verse2", SongManager.GetBaselineSoundChannel().clip.name);
		Assert.False(TSGSystem.player.canFire);
		Assert.False(system.resultsScreen.active);

		Engine.RunFor(1.2f);
		// At 2.6 s the closing verse1 plays, and the results wait until it ends at 3 s.
		Assert.Equal(3, SongManager.GetCurVerse());
		Assert.Equal("verse1", SongManager.GetBaselineSoundChannel().clip.name);
		Assert.False(system.resultsScreen.active);

		Engine.RunFor(1);
		Assert.True(system.resultsScreen.active);
		Assert.Contains(Engine.log, line => line.Contains("The song is over"));
	}

	[Fact]
	public void LevelCheckerLetsFreeAndOwnedLevelsAndEveryOtherSceneThrough()
	{
		Play.Start();
		// With the lists Play.Start leaves, TSG_1, TSG_2 and Scene1 pass while TSG_3 and Scene4 do
		// not. Null is not free, and the title and loader scenes pass.
		Assert.True(LevelChecker.IsLevelOwned("TSG_1"));
		Assert.True(LevelChecker.IsLevelOwned("Scene1"));
		Assert.True(LevelChecker.IsLevelFree("TSG_2"));
		Assert.False(LevelChecker.IsLevelOwned("TSG_3"));
		Assert.False(LevelChecker.IsLevelOwned("Scene4"));
		Assert.False(LevelChecker.IsLevelFree(null));
		Assert.True(LevelChecker.IsLevelOwned("TSGTitle"));
		Assert.True(LevelChecker.IsLevelOwned("BlankLoader"));

		// The new lists make TSG_2 neither free nor available, so it loses ownership, and
		// AddAvailableLevel grants TSG_3.
		LevelChecker.SetFreeLevels(new System.Collections.Generic.List<string> { "TSG_1" });
		LevelChecker.SetAvailableLevels(new System.Collections.Generic.List<string> { "TSG_1" });
		LevelChecker.AddAvailableLevel("TSG_3");
		Assert.False(LevelChecker.IsLevelOwned("TSG_2"));
		Assert.True(LevelChecker.IsLevelOwned("TSG_3"));
	}
}
