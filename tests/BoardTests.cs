/*
 * Checks the board level's guessing through Play's commands: Load reads the board's private
 * _currentBoard by reflection and turns it into taps, and each test reads the printed screen,
 * counting "LED at" entries as lit lights and "Correct at" entries as past rows, with two tests
 * calling ClearBoard or StopTimer directly between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BoardTests
{
	static BoardManagerScript Board { get { return UnityEngine.Object.FindObjectOfType<BoardManagerScript>(); } }

	/// <summary>Loads the board and returns the tap at each selectable light, in the board's secret order.</summary>
	static string[] Load()
	{
		Play.Load("board");
		var secret = (List<int>)typeof(BoardManagerScript).GetField("_currentBoard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Board);
		var laidOut = secret.OrderBy(c => c).ToList();
		// Taps assume lights laid out left to right in ascending value from x -0.5, 0.74 apart, at
		// y 1: a secret of 5, 2, 7 lays out as 2, 5, 7 and gives taps at x 0.24, -0.5 and 0.98.
		return secret.Select(c => FormattableString.Invariant($"tap {-0.5f + 0.74f * laidOut.IndexOf(c)} 1")).ToArray();
	}

	static int Lights(string screen)
	{
		return Regex.Matches(screen, "LED at").Count;
	}

	[Fact]
	public void AGuessInTheBoardsOrderScoresThreeAndAddsNoRow()
	{
		// Each light's collider is on its LED child, so every tap goes through TouchMeBitch.
		var screen = Play.Run(Load().Append("screen").ToArray());
		Assert.Contains("Number correct: 3", screen);
		Assert.DoesNotContain("Correct at", screen);
		Assert.Equal(3, Lights(screen));
	}

	[Fact]
	public void AWrongGuessAddsAPastRowAndClearsTheSlots()
	{
		var taps = Load();
		// Swapping the first two taps leaves only the third in place, so one is correct.
		var screen = Play.Run(taps[1], taps[0], taps[2], "screen");
		Assert.Contains("Number correct: 1", screen);
		Assert.Contains("text 1", screen);
		Assert.Single(Regex.Matches(screen, "Correct at"));
		Assert.Equal(6, Lights(screen));
		Board.ClearBoard();
		screen = Play.Run("wait 0.02", "screen");
		Assert.Equal(0, Lights(screen));
		Assert.DoesNotContain("Correct at", screen);
	}

	[Fact]
	public void ARepeatedColourAndTapsAfterStopTimerAreIgnored()
	{
		var taps = Load();
		var screen = Play.Run(taps[0], taps[0], "screen");
		Assert.Single(Regex.Matches(screen, "SphereTouched"));
		Assert.Equal(4, Lights(screen));
		Board.StopTimer();
		screen = Play.Run(taps[1], "screen");
		Assert.DoesNotContain("SphereTouched", screen);
		Assert.Equal(4, Lights(screen));
	}

	[Fact]
	public void TheTimerCountsDownAndTripsOnceClearingTheGuess()
	{
		var taps = Load();
		Assert.Contains("text 00:00:14", Play.Run(taps[0], "wait 1", "screen"));
		var screen = Play.Run("wait 16", "screen");
		Assert.Single(Regex.Matches(screen, "Time ran out"));
		Assert.Contains("text 00:00:00", screen);
		Assert.Equal(3, Lights(screen));
	}
}
