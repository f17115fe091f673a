using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void splashGivesWayToTheMainMenu()
	{
		startToMainMenu();
		Assert.True(shows("btn_play.png"));
	}
}
