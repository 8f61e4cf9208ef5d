/*
 * Plays the globes level through Play's commands and checks the printed screen: the menu's buttons
 * follow the sign-in result PlayGamesPlatform.Instance gives, START GAME lays out three globes
 * with a timer and a score, WIN GAME and NEXT LEVEL carry the score on, and a time-out reports it
 * to the leaderboard and resets it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using Xunit;

public class GlobesTests
{
	const string Board = "LEADERBOARD_ID_PLACEHOLDER";

	static int Score(string screen)
	{
		// The last match wins, so the newest score shown is read, whatever its case.
		return int.Parse(Regex.Matches(screen, @"(?i)score: (\d+)").Last().Groups[1].Value);
	}

	[Fact]
	public void SignInShowsTheMenuAndTheLeaderboard()
	{
		Play.Load("globes");
		var screen = Play.Run("screen");
		Assert.Contains("button START GAME", screen);
		Assert.Contains("button LEADERBOARD", screen);
		Assert.Contains("Leaderboard " + Board + ":", Play.Run("click LEADERBOARD"));
	}

	[Fact]
	public void FailedSignInHidesTheLeaderboard()
	{
		// The platform is one shared instance, so the finally block restores sign-in for the tests
		// that follow.
		PlayGamesPlatform.Instance.SignInSucceeds = false;
		try
		{
			Play.Load("globes");
			var screen = Play.Run("screen");
			Assert.Contains("button START GAME", screen);
			Assert.DoesNotContain("LEADERBOARD", screen);
		}
		finally
		{
			PlayGamesPlatform.Instance.SignInSucceeds = true;
		}
	}

	[Fact]
	public void StartGameLaysOutSkillLevelGlobesAndCountsDown()
	{
		Play.Load("globes");
		var screen = Play.Run("click START GAME", "wait 0.02", "screen");
		Assert.Equal(3, Regex.Matches(screen, "Picked: ").Count);
		Assert.Equal(3, Regex.Matches(screen, @"Globe\d\(Clone\) at").Count);
		Assert.Contains("text 00:15", screen);
		Assert.Contains("text Score: 0", screen);
		Assert.Contains("text 00:14", Play.Run("wait 1", "screen"));
	}

	[Fact]
	public void WinGameAddsTheSecondsLeftAndNextLevelStartsAnother()
	{
		Play.Load("globes");
		var won = Play.Run("click START GAME", "wait 2", "click WIN GAME", "screen");
		Assert.InRange(Score(won), 13970, 13990);
		Assert.Contains("button NEXT LEVEL", won);
		var next = Play.Run("click NEXT LEVEL", "wait 0.02", "screen");
		Assert.Equal(3, Regex.Matches(next, "Picked: ").Count);
		Assert.Contains("text Score: " + Score(won), next);
		Assert.Contains("button WIN GAME", next);
	}

	[Theory]
	[InlineData("TRY AGAIN", "wait 0.02")]
	[InlineData("MAIN MENU", "click START GAME")]
	public void TimeOutReportsTheScoreAndResetsIt(string button, string nextLevel)
	{
		Play.Load("globes");
		var score = Score(Play.Run("click START GAME", "wait 1", "click WIN GAME", "screen"));
		// The countdown starts at 00:15, so 16.1 seconds runs it out and the level is lost.
		var lost = Play.Run("click NEXT LEVEL", "wait 16.1", "screen");
		Assert.DoesNotContain("text 00:", lost);
		Assert.Contains("button TRY AGAIN", lost);
		Assert.Contains("button MAIN MENU", lost);
		Assert.Contains("ReportScore: True", Play.Run("click " + button));
		// The reported score is the one won before the time-out, the last entry kept for this
		// board.
		Assert.Equal(score, PlayGamesPlatform.Instance.Scores[Board].Last());
		Assert.Contains("text Score: 0", Play.Run(nextLevel, "wait 0.02", "screen"));
	}

	/// <summary>Starts a level and returns the tap command for each globe, in the board's order.</summary>
	static string[] TapsInBoardOrder()
	{
		Play.Load("globes");
		var screen = Play.Run("click START GAME", "wait 0.02", "screen");
		// Maps each globe's digit to a tap at its printed x and y, then orders those taps by the
		// "Picked:" lines.
		var at = Regex.Matches(screen, @"Globe(\d)\(Clone\) at \((\S+), (\S+),").ToDictionary(m => m.Groups[1].Value, m => "tap " + m.Groups[2].Value + " " + m.Groups[3].Value);
		return Regex.Matches(screen, @"Picked: (\d)").Select(m => at[m.Groups[1].Value]).ToArray();
	}

	[Fact]
	public void ATapGuessesOnlyTheGlobeTapped()
	{
		var taps = TapsInBoardOrder();
		// The point 0, 3 lies on no globe, so nothing is guessed.
		Assert.DoesNotContain("guessed", Play.Run("tap 0 3"));
		var tapped = Play.Run(taps[1], "screen");
		Assert.Single(Regex.Matches(tapped, "User guessed"));
		Assert.Equal(2, Regex.Matches(tapped, @"Globe\d\(Clone\) at").Count);
		// The tapped globe's coordinates no longer appear after the first globe entry on the
		// screen.
		Assert.DoesNotContain(taps[1].Substring(4), tapped.Substring(tapped.IndexOf("Globe")));
	}

	[Theory]
	[InlineData(false, "NumCorrect = 3")]
	[InlineData(true, "NumCorrect = 1")]
	public void TheBoardsOrderIsTheAnswer(bool reversed, string result)
	{
		// A board picked in ascending order is laid out as it is, so it could not tell the answer from the layout.
		var taps = TapsInBoardOrder();
		while (taps.SequenceEqual(taps.Order(System.StringComparer.Ordinal)))
			taps = TapsInBoardOrder();
		// Reversing three taps keeps only the middle one in place, so one is correct.
		Assert.Contains(result, Play.Run(reversed ? taps.Reverse().ToArray() : taps));
	}
}
