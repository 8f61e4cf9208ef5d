/*
 * Plays the hattrick level: Drop copies one of the controller's prefabs to y 2, Find looks a name
 * up among active scene objects, and the tests read the score and timer texts and object positions
 * from the printed screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HatTrickTests
{
	/// <summary>Drops a copy of the controller's prefab (0 a ball, 1 the bomb) from x, 2.</summary>
	static void Drop(int prefab, float x)
	{
		Object.Instantiate(Object.FindObjectOfType<HT_GameController>().balls[prefab], new Vector3(x, 2, 0), Quaternion.identity);
	}

	static GameObject Find(string name)
	{
		return Player.Objects.FirstOrDefault(go => go.name == name);
	}

	[Fact]
	public void TheHatFollowsThePointerOnlyAfterTheStartWithinTheEdges()
	{
		Play.Load("hattrick");
		// Before the start button is tapped, the hat does not follow the pointer.
		Assert.Contains("Hat at (0.0, 0.0", Play.Run("move 1 0", "screen"));
		var screen = Play.Run("tap 0 2.5", "move 1 0", "screen");
		Assert.Contains("Hat at (1.0, 0.0", screen);
		Assert.DoesNotContain("StartButton", screen);
		// The hat stops at x -2.0, the edge, when the pointer goes past it.
		Assert.Contains("Hat at (-2.0, 0.0", Play.Run("move -9 0", "screen"));
	}

	[Fact]
	public void ACaughtBallAddsTenAndABombTakesTwentyAndExplodes()
	{
		Play.Load("hattrick");
		Drop(0, 0);
		Assert.Contains("text SCORE: 10", Play.Run("wait 1", "screen"));
		Drop(1, 0);
		var screen = Play.Run("wait 1", "screen");
		Assert.Contains("text SCORE: -10", screen);
		Assert.DoesNotContain("Bomb(Clone)", screen);
		Assert.Equal("Foreground", Find("Explosion(Clone)").renderer.sortingLayerName);
		var fuse = Find("Fuse");
		Assert.Null(fuse.transform.parent);
		Assert.False(fuse.GetComponent<ParticleSystem>().isPlaying);
		// The fuse is detached, stopped and destroyed within a second; a destroyed object converts
		// to false.
		Play.Run("wait 1");
		Assert.False(fuse);
	}

	[Fact]
	public void WhatFallsPastTheHatIsDestroyedBelowTheScreen()
	{
		Play.Load("hattrick");
		Drop(0, 2.5f);
		Play.Run("wait 1");
		var ball = Find("Ball(Clone)");
		Assert.True(ball.transform.position.y < 0);
		Assert.Contains("text SCORE: 0", Play.Run("wait 2", "screen"));
		Assert.False(ball);
	}

	[Fact]
	public void AtTimeUpTheDropsAndTheHatStopAndRestartReloadsTheLevel()
	{
		Play.Load("hattrick");
		Assert.Contains("(Clone) at", Play.Run("tap 0 2.5", "wait 1", "screen"));
		// With one second already waited, 19 more reach the 20-second round; moving then leaves
		// the hat where it was.
		var screen = Play.Run("wait 19", "move 1 0", "wait 3", "screen");
		Assert.Contains("text TIME LEFT: 0", screen);
		Assert.DoesNotContain("Ball(Clone)", screen);
		Assert.DoesNotContain("Bomb(Clone)", screen);
		Assert.DoesNotContain("Hat at (1.0", screen);
		Assert.Contains("RestartButton at", screen);
		// Tapping the same spot presses the restart button, which reloads the level.
		screen = Play.Run("tap 0 2.5", "wait 0.02", "screen");
		Assert.Contains("text SCORE: 0", screen);
		Assert.Contains("text TIME LEFT: 20", screen);
		Assert.Contains("StartButton at", screen);
		Assert.DoesNotContain("RestartButton", screen);
	}
}
