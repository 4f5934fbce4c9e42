/*
 * Checks what a start does with a fresh or reused save file and a device language chosen through
 * Play.Start: which scene follows the boot scene, which texts load, which bike is selected and
 * which font labels get. Each test begins with Play.Start, which resets the engine before loading
 * the first scene.
 */
using UnityEngine;
using Xunit;

// The start, the device language, saved data.
public class StartTests
{
	[Fact]
	public void FirstStartLoadsTextsAndGoesToTheTutorialRun()
	{
		Play.Start();
		// Frames run until the boot scene is left, for at most 5 seconds.
		Play.Until(() => Application.loadedLevelName != SceneTable.FirstScene, 5);
		Assert.Equal("GameLoadingScene", Application.loadedLevelName);
		Assert.Equal("Bike Runner", LocalizationManager.GetSharedInstance().GetScript("TITLE", false));
		Assert.Equal(6, GameDataManager.GetSelectedBikeIndex());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SavedDataLastsToTheNextStartWhichGoesToTheMainMenu()
	{
		string save = Play.Start();
		Engine.Frame();
		GameDataManager.SetIsTutorialClear(true);
		Engine.Frame();

		// Play.Start saves the prefs before pointing them at the given file, so the cleared flag
		// set above is in this same save.
		Play.Start(save);
		Play.Until(() => Application.loadedLevelName != SceneTable.FirstScene, 5);
		Assert.Equal("MainMenuScene", Application.loadedLevelName);
	}

	[Fact]
	public void KoreanDeviceGetsKoreanTextsAndFont()
	{
		Play.Start(null, "ko");
		Engine.Frame();
		LocalizationManager texts = LocalizationManager.GetSharedInstance();
		Assert.Equal(1, texts.GetLocalIndex());
		Assert.Equal("바이크 러너", texts.GetScript("TITLE", false));
		// A new, bare label shows only the font that SetLabelLocalization sets for the current
		// language.
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		texts.SetLabelLocalization("TITLE", ref label);
		Assert.Equal("NanumBarunGothic", label.trueTypeFont.name);
	}

	[Fact]
	public void ArabicTextsAreShapedForALeftToRightLabel()
	{
		Play.Start(null, "ar");
		Engine.Frame();
		string title = LocalizationManager.GetSharedInstance().GetScript("TITLE", false);
		// "راكب الدراجة" joined into presentation forms, last letter first.
		Assert.Equal(14, LocalizationManager.GetSharedInstance().GetLocalIndex());
		Assert.Equal('\uFE94', title[0]);
		Assert.All(title.Replace(" ", ""), c => Assert.InRange(c, '\uFE70', '\uFEFF'));
	}
}
