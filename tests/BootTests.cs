/*
 * Boots from the Boot scene and checks the whole loading sequence: the progress bar shows at once,
 * the expansion file resolves within half a second, and four seconds later the Menu scene runs
 * with both loader events fired and its clip played.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootFetchesTheExpansionFileLoadsTheMenuAndStartsIt()
	{
		bool finished = false, launched = false;
		Loader.EventLoadingFinished += () => finished = true;
		Loader.EventGameLaunched += () => launched = true;
		Application.LoadLevel("Boot");
		ProgressBar bar = Object.FindObjectOfType<ProgressBar>();
		Assert.True(bar.gameObject.activeInHierarchy);
		Run(0.5f);
		Assert.NotNull(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()));
		Run(4f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(finished && launched);
		// The bar tests false once destroyed, so it must be gone after the menu loads.
		Assert.False(bar);
		Assert.True(MenuManager.instance.IsInputEnabled());
		Assert.Contains(AudioSource.played, clip => clip == MenuManager.instance.audio.clip);
	}
}
