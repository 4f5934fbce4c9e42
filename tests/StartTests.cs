using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartLoadsTextsAndGoesToTheTutorialRun()
	{
		Play.Start();
		Play.Until(() => Application.loadedLevelName != SceneTable.FirstScene, 5);
		Assert.Equal("GameLoadingScene", Application.loadedLevelName);
		Assert.Equal("Bike Runner", LocalizationManager.GetSharedInstance().GetScript("TITLE", false));
		Assert.Empty(Engine.Exceptions);
	}
}
