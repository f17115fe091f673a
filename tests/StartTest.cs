using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void splashGivesWayToTheMainMenu()
	{
		Host.start();
		Assert.False(shows("btn_play.png"));
		run("wait 60");
		Assert.True(shows("btn_play.png"));
		Assert.True(AudioMusic.instance.audio.isPlaying);
		Assert.Contains("requestAndShowAdMobAd", log());
		// Sign-in answered "not signed in": the game-service buttons stay hidden.
		Assert.False(shows("btn_gk_ach.png") || shows("btn_gk_score.png"));
	}
}
