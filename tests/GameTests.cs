using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the example's scenes on the engine stand-in through the host's own input lines. The
/// stage: start 4,0 beside the locked 4,1; ghost on row 0 from 0,1 beside the locked 0,0;
/// quicksand 2,1, house 2,2, potion 3,3.
/// </summary>
public class GameTests
{
	private static StageHandler Handler => Find<StageHandler>("StageHandler");
	private static Character Char1 => Handler.char1;
	private static Character Char2 => Handler.char2;
	private static Ghost TheGhost => Find<Ghost>("Ghost");

	private static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	private static (int, int) TileOf(Character c) => (c.currentTile.row, c.currentTile.col);
	private static float Distance(Component a, Component b) => Vector2.Distance(a.transform.position, b.transform.position);

	private static void Load(string scene)
	{
		Scenes.Register();
		Engine.Load(scene);
		AudioSource.played.Clear();
		Engine.scenesLoaded.Clear();
	}

	private static void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Run(line);
		}
	}

	private static void RunUntil(Func<bool> condition)
	{
		// Gives up after 400 idle frames, 20 seconds, and the assert then fails rather than
		// looping forever.
		for (int frame = 0; frame < 400 && ! condition(); frame++)
		{
			Program.Run("");
		}
		Assert.True(condition());
	}

	[Fact]
	public void TitleLoadsTheStageOnJumpOrStartAndNotBefore()
	{
		foreach (string button in new[] { "jump", "start" })
		{
			Load(Scenes.Title);
			Play("left up 5");
			Assert.Equal(Scenes.Title, Engine.sceneName);
			Play(button);
			Assert.Equal(Scenes.Stage, Engine.sceneName);
		}
	}

	[Fact]
	public void StageStartsOnItsGridWithChar1InControl()
	{
		Load(Scenes.Stage);
		Transform tile = GameObject.Find("Tile_2_3").transform;
		// Tiles sit 1.6 apart, columns rightward and rows downward: column 3 gives x 4.8 and row 2
		// gives y -3.2; rounding absorbs float error.
		Assert.Equal((4.8, -3.2), (Math.Round(tile.position.x, 3), Math.Round(tile.position.y, 3)));
		Assert.Same(tile.GetComponent<StageTile>(), Handler.tileList[2][3]);
		Assert.Equal((4, 0), TileOf(Char1));
		Assert.Equal((4, 0), TileOf(Char2));
		Assert.Equal(Handler.startTile.transform.position.x, Char2.transform.position.x);
		Assert.Equal((-1F, -0.5F), (Char1.transform.position.z, Char2.transform.position.z));
		Assert.True(Char1.activeControl && Char1.activeMark.activeSelf);
		Assert.False(Char2.activeControl || Char2.activeMark.activeSelf || Char1.blindFog.activeSelf);
		Assert.Equal(1 << 8 | 1, Char1.childCamera.cullingMask);
	}

	[Fact]
	public void WalkGoesOneWholeTileWithItsAnimation()
	{
		Load(Scenes.Stage);
		Play("up 10", "right");
		Assert.Equal("WalkSide", Char1.GetComponent<tk2dSpriteAnimator>().clipName);
		Assert.True(Char1.GetComponent<tk2dSprite>().FlipX);
		// Input in the middle of a step is not read.
		Play("3", "up 20");
		Assert.Equal((3, 1), TileOf(Char1));
		Assert.Equal(1.6F, Char1.transform.position.x);
	}

	[Fact]
	public void WalkStaysAtTheEdgeWaitsBeforeALockedTileAndTakesTiesAsVertical()
	{
		Load(Scenes.Stage);
		// Left and down meet the grid's edges and right meets the locked 4,1, so the character
		// never leaves 4,0.
		Play("left 10", "down 10", "right 10");
		Assert.Equal((4, 0), TileOf(Char1));
		Assert.Equal(0F, Char1.transform.position.x);
		// Equal right and up inputs give a step up, to 3,0, at y -4.8 for row 3.
		Play("right up 10");
		Assert.Equal((3, 0), TileOf(Char1));
		Assert.Equal(-4.8F, Char1.transform.position.y, 3);
	}

	[Fact]
	public void PartnerFollowsPastPointEightAndStopsWithinPointTwoOnTheSameTile()
	{
		Load(Scenes.Stage);
		Play("up 3");
		Assert.False(Char2.follow);
		Play("2");
		Assert.True(Char2.follow);
		Play("");
		Assert.Equal("WalkUp", Char2.GetComponent<tk2dSpriteAnimator>().clipName);
		// Once the leader stops, the partner ends within 0.2 of it on the same tile.
		Play("20");
		Assert.False(Char2.follow);
		Assert.InRange(Distance(Char1, Char2), 0F, 0.2F);
		Assert.Same(Char1.currentTile, Char2.currentTile);
	}

	[Fact]
	public void JumpSwapsControlMarksFogAndCamera()
	{
		Load(Scenes.Stage);
		Play("jump");
		Assert.True(Char2.activeControl && Char2.activeMark.activeSelf && Char1.blindFog.activeSelf);
		Assert.False(Char1.activeControl || Char1.activeMark.activeSelf);
		Assert.Equal((-0.5F, -1F), (Char1.transform.position.z, Char2.transform.position.z));
		Assert.Equal(1 << 9 | 1, Char1.childCamera.cullingMask);
		Assert.Contains("swap player", AudioSource.played);
		Play("up 20");
		Assert.Equal((3, 0), TileOf(Char2));
		Assert.Same(Char2.currentTile, Char1.currentTile);
		Play("jump");
		Assert.True(Char1.activeControl && ! Char2.activeControl && ! Char1.blindFog.activeSelf);
		Assert.Equal(1 << 8 | 1, Char1.childCamera.cullingMask);
	}

	[Fact]
	public void GhostPatrolsTurningAtALockedTileAndAfterItsRange()
	{
		Load(Scenes.Stage);
		List<int> cols = new List<int>();
		for (int frame = 0; frame < 150; frame++)
		{
			Play("");
			cols.Add(TheGhost.currentTile.col);
		}
		// The locked 0,0 keeps the ghost off column 0, and its range of 2 from column 1 stops it
		// at column 3.
		Assert.Equal((1, 3), (cols.Min(), cols.Max()));
		Assert.Equal(1, cols.Last());
	}

	[Fact]
	public void GhostStalksChar1FirstAndKillsBothThenTheStageReloads()
	{
		Load(Scenes.Stage);
		// Char1 ends on 1,1, one row below the ghost's patrol, with Char2 following.
		Play("up 10", "up 10", "up 10", "right 10");
		RunUntil(() => TheGhost.detect);
		RunUntil(() => Distance(TheGhost, Char2) <= TheGhost.detectRange);
		// The ghost chooses before it moves: the next frame sees both in range.
		Play("");
		Assert.Same(Char1, TheGhost.targetChar);
		RunUntil(() => Char1.dead);
		Assert.True(Char2.dead);
		Assert.Contains("monster hit", AudioSource.played);
		// Together with the next 10 frames, this places the reload between frames 56 and 65 after
		// the death frame.
		Play("55");
		Assert.Empty(Engine.scenesLoaded);
		Play("10");
		Assert.Equal(new[] { Scenes.Stage }, Engine.scenesLoaded);
		Assert.False(Char1.dead);
	}

	[Fact]
	public void Char2SensesAGhostWithinRangeTimesMultiplierUntilBothAreBeyondTwiceTheRange()
	{
		Load(Scenes.Stage);
		Play("up 10", "up 10", "up 10");
		RunUntil(() => TheGhost.feel);
		// The distance lies between the detect range 2 and 2 × 1.5 = 3.
		Assert.InRange(Distance(TheGhost, Char1), 2F, 3F);
		Assert.True(Char2.senseMark.activeSelf);
		Assert.Equal(new[] { "spider sense" }, AudioSource.played);
		RunUntil(() => ! TheGhost.feel);
		// Twice the range of 2 is 4, and both characters must be beyond it.
		Assert.True(Distance(TheGhost, Char1) > 4F && Distance(TheGhost, Char2) > 4F);
		Assert.False(Char2.senseMark.activeSelf);
	}

	[Fact]
	public void SenseMarkStaysOnWhileAnyGhostIsFeltAndTheCountStopsAtZero()
	{
		Load(Scenes.Stage);
		Char2.AddDetect();
		Char2.AddDetect();
		// Two adds and one sub leave one ghost counted, so the mark stays on.
		Char2.SubDetect();
		Assert.True(Char2.senseMark.activeSelf);
		Char2.SubDetect();
		// The extra sub leaves the count at 0, not -1, so a single add turns the mark back on.
		Char2.SubDetect();
		Assert.Equal(0, Char2.detectedNum);
		Assert.False(Char2.senseMark.activeSelf);
		Char2.AddDetect();
		Assert.True(Char2.senseMark.activeSelf);
	}

	[Fact]
	public void QuicksandScalesUpAndDownForeverAndKillsOnTouch()
	{
		Load(Scenes.Stage);
		tk2dSprite sprite = Find<tk2dSprite>("Quicksand");
		List<float> scales = new List<float>();
		for (int frame = 0; frame < 200; frame++)
		{
			Play("");
			scales.Add(sprite.scale.x);
		}
		// The first frame shows the sprite's own scale: the tween starts on the next.
		Assert.InRange(scales.IndexOf(1F, 1), 40, 42);
		Assert.Equal(2, scales.Skip(1).Count(s => s == 1F));
		Assert.Equal(0F, scales.Skip(1).Min());

		Play("up 10", "up 10", "right 10");
		Assert.True(Char1.dead && Char2.dead);
		Play("60");
		Assert.Equal(new[] { Scenes.Stage }, Engine.scenesLoaded);
	}

	[Fact]
	public void OnlyChar2TakesThePotion()
	{
		Load(Scenes.Stage);
		// After eight frames heading for 3,3, Char1 is already within both trigger radii of the
		// potion, yet the house stays locked until Char2 arrives.
		Play("up 10", "right 10", "right 10", "right 8");
		Assert.InRange(Distance(Char1, Find<EndPointKey>("Potion")), 0F, 2 * Scenes.Reach);
		Assert.True(Find<EndPoint>("House").locked);
		Play("10");
		Assert.False(Find<EndPoint>("House").locked);
		Assert.True(Char2.potionMark.activeSelf && ! Char1.potionMark.activeSelf);
		Assert.Equal(new[] { "potion" }, AudioSource.played);
		Assert.False(GameObject.Find("Potion"));
	}

	[Fact]
	public void HouseShowsItsLockWhileStoodInThenUnlockedTakesThePlayerHome()
	{
		Load(Scenes.Stage);
		EndPoint house = Find<EndPoint>("House");
		// Up, right, right, up reaches the house at 2,2 while it is still locked.
		Play("up 10", "right 10", "right 10", "up 10");
		Assert.True(house.lockMark.activeSelf);
		Play("down 10");
		Assert.False(house.lockMark.activeSelf);

		// Stepping right to 3,3 lets Char2 take the potion, then left and up enter the unlocked
		// house.
		Play("right 20", "left 10", "up 10");
		Assert.True(StageHandler.home);
		Assert.Equal("house_open", house.GetComponent<tk2dSprite>().spriteName);
		Assert.Contains("finish level", AudioSource.played);
		// Once home, neither the quicksand nor the ghost kills.
		Play("left 10", "up 10");
		RunUntil(() => Distance(TheGhost, Char1) < 2 * Scenes.Reach);
		// Touching the ghost here neither kills Char1 nor sets the ghost's kill flag.
		Assert.False(Char1.dead || TheGhost.kill);
		RunUntil(() => Engine.sceneName == Scenes.Title);
	}

	[Fact]
	public void DayTurnsToNightAtHalfTimeThenTheStageReloadsAtFullSaturation()
	{
		Load(Scenes.Stage);
		TimeManager time = Find<TimeManager>("TimeManager");
		Material material = time.matSampler[0];
		// 590 frames are 29.5 s, still day; 20 more pass half the 60 s duration and it is night.
		Play("590");
		Assert.Equal("day", time.ambientPlayer.clip.name);
		Play("20");
		Assert.Equal("night", time.ambientPlayer.clip.name);
		Assert.InRange(material.GetFloat("_Sat"), 0.59F, 0.6F);
		// At 65 s the material is at the night value 0.2, and no reload has happened yet.
		Play("600", "90");
		Assert.Equal(0.2F, material.GetFloat("_Sat"), 2);
		Assert.Empty(Engine.scenesLoaded);
		RunUntil(() => Engine.scenesLoaded.Count > 0);
		// The materials are made once in Scenes and outlive loads, so this is the same material,
		// now at full saturation again.
		Assert.Equal(1F, material.GetFloat("_Sat"));
	}
}
