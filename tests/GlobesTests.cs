using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using Xunit;

public class GlobesTests
{
	const string Board = "LEADERBOARD_ID_PLACEHOLDER";

	static int Score(string screen)
	{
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
		var lost = Play.Run("click NEXT LEVEL", "wait 16.1", "screen");
		Assert.DoesNotContain("text 00:", lost);
		Assert.Contains("button TRY AGAIN", lost);
		Assert.Contains("button MAIN MENU", lost);
		Assert.Contains("ReportScore: True", Play.Run("click " + button));
		Assert.Equal(score, PlayGamesPlatform.Instance.Scores[Board].Last());
		Assert.Contains("text Score: 0", Play.Run(nextLevel, "wait 0.02", "screen"));
	}
}
