using Xunit;

// The jobs of the game, each from the start (Host/) by the player's commands.
public class JobTests
{
	[Fact]
	public void StartShowsTheTitleScreenWithTitleMusic()
	{
		// "wait x" has no number on purpose; the "show" after it must still run.
		string output = HostRun.Run(HostRun.NewSaveFolder(), "wait x", "touch", "show");
		Assert.Contains("state TITLE_SCREEN", output.Split("> show")[1]);		// a command typed short is refused and the rest goes on
		Assert.Contains("page TITLE_SCREEN", output);
		Assert.Contains("music TITLE", output);
	}
}
