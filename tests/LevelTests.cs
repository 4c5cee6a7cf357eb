/*
 * Tests that play a level of the hunting game through scripted commands and then check scores,
 * quotas, timers, saved progress and what was printed. Most tests call Hunt, which starts the
 * game, loads the level from the main menu and enters hunting area 1. Do runs newline-separated
 * commands (wait, send, enter, move, shoot, slide, ground), and tests search the text it returns
 * for sounds, animations, effects and scene loads. Living and Icon read the game's state between
 * steps. Some tests call Start again partway through to begin once more from the main menu.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
	GameMenu menu;

	// From the main menu into the level, then into hunting area 1.
	void Hunt(params string[] args)
	{
		Start(args);
		// The final wait 1 lets the fade after entering the area end, since FadeBg is still shown
		// 0.1 s in and gone 1.1 s in.
		Do("wait 0.1\nsend MainMenu GoToLevel\nwait 1.5\nenter Area1 Player\nwait 1");
		menu = GameMenu.Instance;
	}

	static GameObject[] Living(string species)
	{
		// Only active animals whose Enemy is not dead are returned, so pooled or killed ones are
		// never picked as targets.
		return Engine.Objects.Where(o => o != null && o.name == species && o.activeInHierarchy && !o.GetComponent<Enemy>().isDead).ToArray();
	}

	// The HUD icon: 0 the trophy, then one a quota.
	static AnimalsIcons Icon(int index)
	{
		// Index 1 shows the Deer quota, 2 the Boar and 3 the Duck, in the order of
		// animalsTrScoreList.
		return GameMenu.Instance.AnimalsIcons[index].GetComponent<AnimalsIcons>();
	}

	[Fact]
	public void EnteringAnAreaStartsTheRound()
	{
		Start();
		Do("wait 0.1\nsend MainMenu GoToLevel\nwait 1.5");
		// The area's block appears only once the player enters the area.
		Assert.Null(GameObject.Find("Area1Block"));
		Do("enter Area1 Player\nwait 0.1");
		Assert.Equal(new[] { 6, 6, 6 }, GameMenu.Instance.animalsTrScoreList);
		Assert.Equal(18, GameMenu.Instance.totalAnimale);
		Assert.Equal("6", Icon(1).text.text);
		Assert.Equal("Icon_Duck", Icon(3).icon.spriteName);
		Assert.Equal("Trophy_Bear", Icon(0).icon.spriteName);
		Assert.NotNull(GameObject.Find("Area1Block"));
		Assert.NotNull(GameObject.Find("Area1/Area1Spawners/Spawner2"));
		Assert.NotNull(GameObject.Find("FadeBg"));
		// The area trigger is switched off after entry, so entering it again does not restart the
		// round.
		Assert.False(Get<Collider>("Area1").enabled);
		Do("wait 1");
		Assert.Null(GameObject.Find("FadeBg"));
		// The clock rounds the remaining time up: 60 − 1.1 = 58.9 s shows 00:59, and two seconds
		// later 56.9 s shows 00:57.
		Assert.Equal("00:59", Get<UILabel>("TimeText").text);
		Do("wait 2");
		Assert.Equal("00:57", Get<UILabel>("TimeText").text);
		Assert.Equal(1, SaveManager.GetCurrentLevel());
	}

	[Fact]
	public void TheResetTriggerRearmsTheAreaAndSavesThePosition()
	{
		Hunt();
		// Passing the reset trigger before the round is ended does not rearm the area, so entering
		// it again starts nothing.
		Do("enter Area1/Area1Reset Player\nsend GameMenu showEnd\nsend GameMenu showEndYes\nenter Area1 Player\nwait 0.1");
		Assert.False(GameMenu.counter);
		Assert.Null(GameObject.Find("Area1Block"));
		// Passing the reset trigger after the round does rearm it, and the player's position is
		// saved to PlayerPrefs.
		Do("move Player 40 1 45\nenter Area1/Area1Reset Player\nenter Area1 Player\nwait 0.1");
		Assert.True(GameMenu.counter);
		Assert.Equal(40, PlayerPrefs.GetFloat("PlayerX"));
		Assert.Equal(90, PlayerPrefs.GetFloat("PlayerRotY"));
	}

	[Fact]
	public void SpawnersBringAnimalsInNearThem()
	{
		Hunt();
		GameObject[] deer = Living("Deer");
		Assert.NotEmpty(deer);
		Assert.NotEmpty(Living("Bear"));
		foreach (GameObject animal in deer) {
			Assert.InRange(animal.transform.position.z, 90, 150);
			// Three decimals of precision: spawned animals stand on the terrain surface.
			Assert.Equal(Terrain.activeTerrain.SampleHeight(animal.transform.position), animal.transform.position.y, 3);
		}
	}

	[Fact]
	public void AnimalsWanderKeepToTheGroundAndFlyersFlyHigh()
	{
		Hunt();
		GameObject deer = Living("Deer")[0], duck = Living("Duck")[0];
		Vector3 start = deer.transform.position;
		string shown = Do("wait 20");
		Assert.NotEqual(start, deer.transform.position);
		Assert.Equal(Terrain.activeTerrain.SampleHeight(deer.transform.position), deer.transform.position.y, 3);
		// Flyers keep 50 units above the sampled ground, while walkers stay on it.
		Assert.Equal(Terrain.activeTerrain.SampleHeight(duck.transform.position) + 50, duck.transform.position.y, 3);
		Assert.Contains("plays Deer_attack", shown);
	}

	[Fact]
	public void AnAnimalFacingAnObstacleTurnsAway()
	{
		Hunt();
		GameObject deer = Living("Deer")[0];
		Enemy enemy = deer.GetComponent<Enemy>();
		// A rock is put 4 ahead of the deer along +z, the way it now faces, with its target 100
		// further on; after 0.2 s the target must lie behind the deer.
		GameObject.Find("Rock").transform.position = deer.transform.position + new Vector3(0, -0.5f, 4);
		deer.transform.rotation = Quaternion.identity;
		enemy.targetPosition = deer.transform.position + new Vector3(0, 0, 100);
		enemy.timethink = 50;
		Do("wait 0.2");
		Assert.True(enemy.targetPosition.z < deer.transform.position.z);
	}

	[Fact]
	public void ShotsWoundKillAndScare()
	{
		Hunt();
		Status deer = Living("Deer")[0].GetComponent<Status>();
		// The first body shot only wounds (damage 1); a second one kills and scores.
		string shown = Do("shoot Deer/Body\nwait 1");
		Assert.Contains("plays Deer_hit", shown);
		Assert.Equal(1, deer.damage);
		Assert.False(deer.GetComponent<Enemy>().isDead);
		Do("shoot Deer/Body\nwait 0.1");
		Assert.True(deer.GetComponent<Enemy>().isDead);
		Assert.Equal(1, GameMenu.Instance.gameScore);
		Do("shoot Deer/Head\nwait 0.1");
		Assert.Equal(1, GameMenu.Instance.headScore);
		Status boar = Living("Boar")[0].GetComponent<Status>();
		Enemy enemy = boar.GetComponent<Enemy>();
		// The boar is first put in animation 0, so the test can check that it goes back to it
		// after fleeing.
		boar.StartAnimation(0);
		shown = Do("shoot Boar/Leg\nwait 1");
		Assert.Contains("plays Boar_run", shown);
		// A leg hit makes the boar run 3 faster than orSpeed, and after 5 s it returns to its
		// first animation and speed.
		Assert.Equal(enemy.orSpeed + 3, enemy.Speed);
		Do("wait 5");
		Assert.Equal(0, boar.currAnim);
		Assert.Equal(enemy.orSpeed, enemy.Speed);
	}

	[Fact]
	public void DeadAnimalsSinkThenGoBackToThePool()
	{
		Hunt();
		GameObject deer = Living("Deer")[0];
		// A head shot kills outright; 3 s later the body has sunk under the ground with its
		// collider off, and 10 s after that it is deactivated.
		Do("shoot Deer/Head\nwait 3");
		Assert.True(deer.transform.position.y < Terrain.activeTerrain.SampleHeight(deer.transform.position));
		Assert.False(deer.GetComponent<Collider>().enabled);
		Do("wait 10");
		Assert.False(deer.activeSelf);
	}

	[Fact]
	public void TheExplosiveBarrelKillsWhatIsNearIt()
	{
		Hunt();
		GameObject boar = Living("Boar")[0];
		// The boar is moved close to the barrel so the blast reaches it; its kill lowers the Boar
		// quota from 6 to 5.
		boar.transform.position = new Vector3(46, 0, 101);
		string shown = Do("shoot Barrel\nwait 0.1");
		Assert.Contains("Particles: Explosion plays", shown);
		Assert.Contains("Sound: Explosion plays Explosion at 1", shown);
		Assert.Contains("Effect: Explosion explodes", shown);
		Assert.True(boar.GetComponent<Enemy>().isDead);
		Assert.Equal("5", Icon(2).text.text);
		Assert.Null(GameObject.Find("Barrel"));
		// At quality 0 the effect stays off.
		Start();
		// Quality 0 is chosen in the settings before loading the level again; the particles still
		// play, but the explosion effect does not.
		shown = Do("send MainMenu GoToSettings\nslide QualitySlider 0\nsend GameManager OnValueChangeQuality\nsend MainMenu GoToLevel\nwait 2\nshoot Barrel\nwait 0.1");
		Assert.Contains("Particles: Explosion plays", shown);
		Assert.DoesNotContain("Effect:", shown);
	}

	[Fact]
	public void KillsScoreLowerQuotasAndAddTime()
	{
		Hunt();
		// One deer head shot and a bear killed by two body shots: Deer quota 6 → 5, trophy count 0
		// and hasTr set, Boar untouched at 6.
		Do("shoot Deer/Head\nshoot Bear/Body\nshoot Bear/Body\nwait 1");
		Assert.Equal("3", Get<UILabel>("ScoreText").text);
		Assert.Equal("5", Icon(1).text.text);
		Assert.Equal("0", Icon(0).text.text);
		Assert.True(menu.hasTr);
		Assert.Equal("6", Icon(2).text.text);
		Assert.Equal(70, menu.CountDownSeconds);
	}

	[Fact]
	public void AQuotaNeverGoesBelowZero()
	{
		Hunt();
		for (int i = 0; i < 7; i++)
			menu.SetGameScore("Deer", 1);
		Assert.Equal(0, menu.animalsTrScoreList[0]);
		Assert.Equal("0", Icon(1).text.text);
		Assert.True(GameMenu.counter);
	}

	[Fact]
	public void TheRoundEndsWhenTheTimeRunsOutNotCountingPauses()
	{
		Hunt();
		Do("send GameMenu PauseGame\nwait 30\nsend GameMenu PauseGame\nwait 30");
		Assert.True(GameMenu.counter);
		Do("send GameMenu PauseGame\nwait 20\nsend GameMenu PauseGame\nwait 28.5");
		Assert.True(GameMenu.counter);
		Assert.Equal("00:01", Get<UILabel>("TimeText").text);
		Do("wait 0.6");
		Assert.False(GameMenu.counter);
		Assert.NotNull(GameObject.Find("Results"));
		Assert.Null(GameObject.Find("GameElements"));
	}

	[Fact]
	public void FillingEveryQuotaEndsTheRound()
	{
		Hunt();
		foreach (string species in new[] { "Deer", "Boar", "Duck" })
			for (int i = 0; i < 6; i++)
				menu.SetGameScore(species, 1, 5, i < 2);
		Assert.False(GameMenu.counter);
		Assert.Equal("Kills:18", Get<UILabel>("KillsText").text);
		Assert.Equal("HeadShots: 6", Get<UILabel>("HeadShotsText").text);
		Assert.Equal("Score: 24", Get<UILabel>("ResultScoreText").text);
	}

	[Theory]
	[InlineData(0, 6, false, 0)]
	[InlineData(0, 6, true, 1)]
	[InlineData(7, 0, false, 1)]
	[InlineData(7, 0, true, 2)]
	[InlineData(13, 0, false, 2)]
	[InlineData(18, 0, false, 3)]
	public void StarsFollowTheQuotaLeftAndTheTrophy(int bodyKills, int headKills, bool trophy, int stars)
	{
		Hunt();
		string[] species = { "Deer", "Boar", "Duck" };
		for (int i = 0; i < bodyKills + headKills; i++)
			menu.SetGameScore(species[i % 3], 1, 5, i >= bodyKills);
		if (trophy)
			menu.SetGameScore("Bear", 1);
		// Eighteen kills fill every quota and end the round on their own, so EndSesion is called
		// only while the round still runs.
		if (GameMenu.counter)
			menu.EndSesion();
		Assert.Equal(stars, menu.resultStars.Count(s => s.activeSelf));
		Assert.Equal(stars, SaveManager.GetColectedStars());
	}

	[Theory]
	[InlineData(4, 3, "Score: 110")]
	[InlineData(4, 1, "Score: 6")]
	public void HeadshotsAboveHalfTheBodyKillsEarnABonus(int bodyKills, int headKills, string score)
	{
		Hunt();
		for (int i = 0; i < bodyKills; i++)
			menu.SetGameScore("Deer", 1);
		for (int i = 0; i < headKills; i++)
			menu.SetGameScore("Boar", 1, 5, true);
		menu.EndSesion();
		Assert.Equal(score, Get<UILabel>("ResultScoreText").text);
	}

	[Fact]
	public void ResultsKeepTheBestStarsWinTheTrophyAndUnlockAGunAtFourStars()
	{
		Hunt();
		for (int i = 0; i < 18; i++)
			menu.SetGameScore(new[] { "Deer", "Boar", "Duck" }[i % 3], 1);
		string shown = Do("wait 2");
		// Filling every quota gives 3 stars, one short of the 4 needed for the new gun.
		Assert.Equal("Earn 4 stars to unlock a new gun", Get<UILabel>("NewGunText").text);
		Assert.Equal("Trophy1", CenterOnItem.Instance.centeredItem.name);
		Do("send GameMenu RestartLevel\nwait 1");
		for (int i = 0; i < 7; i++)
			menu.SetGameScore(new[] { "Deer", "Boar", "Duck" }[i % 3], 1);
		menu.EndSesion();
		// The replay earns fewer stars, yet the saved count stays at its best of 3.
		Assert.Equal(3, SaveManager.GetColectedStars());
		Do("enter Area2 Player\nwait 1");
		menu.SetGameScore("Bear", 1);
		shown = Do("send GameMenu EndSesion\nwait 2");
		// The bear trophy in area 2 raises the saved stars to 4, which unlocks the second gun and
		// the second trophy.
		Assert.Equal(4, SaveManager.GetColectedStars());
		Assert.Equal(new[] { 0, 1 }, SaveManager.GetUnlockedTrophies());
		Assert.Equal("NEW GUN UNLOCKED use Q to switch", Get<UILabel>("NewGunText").text);
		Assert.Contains("Gun: switched to 1", shown);
		Assert.Equal(2, SaveManager.GetSelectableItems());
		Assert.Equal("Trophy2", CenterOnItem.Instance.centeredItem.name);
		Assert.Null(GameObject.Find("TrophyLoading"));
	}

	[Fact]
	public void PauseEndRoundRestartNextLevelAndMainMenu()
	{
		Hunt();
		Do("send GameMenu GoToPause");
		Assert.NotNull(GameObject.Find("Pause"));
		Assert.True(menu.isPausedGame());
		Do("send GameMenu GoToGame\nsend GameMenu showEnd");
		Assert.NotNull(GameObject.Find("EndPanel"));
		Do("send GameMenu showEndNo");
		Assert.False(menu.isPausedGame());
		Do("send GameMenu showEnd\nsend GameMenu showEndYes\nwait 0.1");
		Assert.False(GameMenu.counter);
		// Ending the round early clears the living animals.
		Assert.Empty(Living("Deer"));
		Do("send GameMenu RestartLevel\nwait 0.1");
		Assert.True(GameMenu.counter);
		Assert.Contains("Scene loaded: Level_1", Do("send GameMenu NextLevel\nwait 0.1"));
		Assert.Contains("Scene loaded: MainMenu", Do("send GameMenu GoToMenu\nwait 0.1"));
		Assert.Null(GameObject.Find("LevelLoadingScreen"));
	}

	[Fact]
	public void FirstTimeInstructionsOpenTheWorldMapOnce()
	{
		Start();
		Do("wait 0.1\nsend MainMenu GoToLevel\nwait 1");
		Assert.NotNull(GameObject.Find("InstrPanel"));
		// Hiding the movement instructions opens the world map after a delay, and the saved flag
		// keeps the panel from showing on the next visit.
		string shown = Do("send Instructions hideMoveInstr\nwait 3.5");
		Assert.Contains("World map: open", shown);
		Assert.NotNull(GameObject.Find("MapInfo"));
		Assert.Null(GameObject.Find("MoveInstr"));
		Assert.False(SaveManager.GetCanShowInstr());
		Do("send GameMenu ToggleWorldMap");
		Assert.Null(GameObject.Find("MapInfo"));
		// Closing the map locks the cursor again.
		Assert.True(Screen.lockCursor);
		Do("send GameMenu GoToMenu\nwait 0.1\nsend MainMenu GoToLevel\nwait 1");
		Assert.Null(GameObject.Find("InstrPanel"));
	}

	[Fact]
	public void FootstepsFollowTheSpeedBandAndTheGround()
	{
		Start();
		Do("wait 0.1\nsend MainMenu GoToLevel\nwait 1.5");
		// Each move checks a footstep clip: walk or run on grass by how the player moves, dirt and
		// rock by where, jump when ground is set false and land when it is set true again.
		Assert.Contains("plays Walk_Grass", Do("move Player 26 1 20 2\nwait 2"));
		Assert.Contains("plays Run_Grass", Do("move Player 42 1 20 2\nwait 2"));
		Assert.Contains("plays Walk_Dirt", Do("move Player -10 1 20 0.1\nwait 0.5\nmove Player -16 1 20 2\nwait 2"));
		Assert.Contains("plays Walk_Rock", Do("move Player 29 3 10 0.1\nwait 0.5\nmove Player 31 3 10 1\nwait 1"));
		Assert.Contains("plays Jump_Grass", Do("move Player 40 1 30 0.1\nwait 0.2\nmove Player 43 1 30 2\nground Player false\nwait 0.1"));
		Assert.Contains("plays Land_Grass", Do("wait 0.5\nground Player true\nwait 0.1"));
	}

	[Theory]
	[InlineData("AP_FastHit")]
	[InlineData("AP_HitSlowPreset")]
	[InlineData("AP_SlowHitPreset")]
	[InlineData("AP_BulletFollowPreset")]
	public void BulletTimeCameraPresetsSlowTimeAndWatchTheTarget(string preset)
	{
		Hunt();
		GameObject deer = Living("Deer")[0];
		AS_ActionCamera camera = Get<AS_ActionCamera>("ActionCamera");
		// Each bullet-time preset starts the action camera on the shot deer and keeps it above the
		// terrain; all presets but AP_FastHit slow time.
		Do("shoot Deer/Head " + preset);
		Assert.True(camera.InAction);
		Assert.Same(deer, camera.ObjectTarget);
		Assert.True(camera.transform.position.y >= Terrain.activeTerrain.SampleHeight(camera.transform.position));
		Assert.True(Time.timeScale < 1 || preset == "AP_FastHit");
		Do("wait 2.5");
		Assert.False(camera.InAction);
		// After 2.5 s the camera action is over and the time scale is back to 1.
		Assert.Equal(1, Time.timeScale);
	}
}
