using Xunit;

// The jobs of the game, each from the start (Host/) by the player's commands.
public class JobTests
{
	[Fact]
	public void StartShowsTheTitleScreenWithTitleMusic()
	{
		string output = HostRun.Run(HostRun.NewSaveFolder(), "show");
		Assert.Contains("state TITLE_SCREEN", output);
		Assert.Contains("page TITLE_SCREEN", output);
		Assert.Contains("music TITLE", output);
	}
}
