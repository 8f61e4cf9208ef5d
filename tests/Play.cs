using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives a level through the start's own Load and Command, as a player would.</summary>
static class Play
{
	public static void Load(string level)
	{
		Console.SetOut(new StringWriter());
		Assert.True(Program.Load(level));
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public static string Run(params string[] commands)
	{
		var output = new StringWriter();
		Console.SetOut(output);
		foreach (var command in commands)
		{
			Program.Command(command);
		}
		return output.ToString();
	}
}
