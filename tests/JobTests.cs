/*
 * Plays the title screen and the jobs every stage shares through the Play base class. Each test
 * builds a scene with Launch, sends commands with Do and Talk, and checks the text a step shows.
 * Play empties PlayerPrefs before every test, and the first launch shows the opening, so most
 * tests call FirstLaunchToStage1 and then Launch again to reach the title. The ad tests point
 * UNITY_WWW_ROOT at a folder of files, and the Play constructor sets it back to null for the next
 * test.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The title's jobs and the ones every stage shares, played from the start.</summary>
public class JobTests : Play
{
	[Fact]
	public void LaunchPlaysTheBgmAndTheOpeningThenStage1OnlyTheFirstTime() {
		var first = Launch();
		Assert.Contains("> bgmSource plays hanyouBGM", first);
		Assert.Contains("Canvas/novelScreen/opPanel", first);

		var stage1 = Do(Next);
		Assert.Contains("Canvas/stageScreen/Stage1", stage1);
		Assert.DoesNotContain("Canvas/titleScreen", stage1);

		// This Launch builds a new scene over the same PlayerPrefs file, so showing the title and
		// no opening proves the first run was stored.
		var second = Launch();
		Assert.Contains("Canvas/titleScreen", second);
		Assert.DoesNotContain("opPanel", second);
	}

	[Fact]
	public void OpeningReplaysFromTheTitleAndFadesBackToIt() {
		FirstLaunchToStage1();
		// This second Launch lands on the title; after one launch the scene would still be on the
		// opening.
		Launch();
		var opening = Do("TitleScreenMgr.OnClickOpeningBtn");
		Assert.Contains("> seSource plays posiBtnSE", opening);
		Assert.Contains("Canvas/novelScreen/opPanel", opening);

		var title = Do(Next);
		Assert.DoesNotContain("novelScreen", title);
		Assert.Contains("Canvas/titleScreen", title);
	}

	[Fact]
	public void StartSlidesToTheStageSelectAndTopSlidesBack() {
		FirstLaunchToStage1();
		Launch();
		var select = Do("TitleScreenMgr.OnClickStartBtn");
		Assert.Contains("Canvas/selectStageScreen", select);
		Assert.DoesNotContain("Canvas/titleScreen", select);

		var title = Do("TitleScreenMgr.OnClickTopBtn");
		Assert.Contains("> seSource plays closeBtnSE", title);
		Assert.Contains("Canvas/titleScreen", title);
		Assert.DoesNotContain("selectStageScreen", title);
	}

	[Fact]
	public void StageSelectLocksUnclearedStagesUntilAllAreUnlocked() {
		FirstLaunchToStage1();
		Launch();
		var select = Do("TitleScreenMgr.OnClickStartBtn");
		Assert.Contains("stageBtn1 (button)", select);
		// The locked button is drawn at alpha 0.2, and the scene answers a click on it with "? no
		// button to click", because it finds no clickable button by that name.
		Assert.Contains("stageBtn2 (locked) alpha 0.2", select);
		Assert.Contains("? no button to click: stageBtn2", Do("click stageBtn2"));

		Assert.Contains("stageBtn9 (button)", Do("TitleScreenMgr.EnableAllStages"));
		var stage9 = Do("click stageBtn9");
		Assert.Contains("Canvas/stageScreen/Stage9", stage9);
		// Stage 9 hands out kibidangoDef as soon as it starts, which shows in its getItemText.
		Assert.Contains("getItemText \"kibidangoDef\"", stage9);
	}

	[Fact]
	public void SettingPanelOpensOverTheTitleAndItsButtonClosesIt() {
		FirstLaunchToStage1();
		Launch();
		var panel = Do("TitleScreenMgr.OnClickSettingBtn");
		Assert.Contains("Canvas/settingPanel(Clone)/closeBtn (button)", panel);
		Assert.Contains("Canvas/titleScreen", panel);
		// A filter object exists only while the panel is open; after closeBtn, Find returns null
		// for it.
		Assert.NotNull(scene.Find("alphaFilter"));

		var title = Do("click closeBtn");
		Assert.DoesNotContain("settingPanel", title);
		Assert.Null(scene.Find("alphaFilter"));
	}

	[Fact]
	public void GalleryListsEveryEndingHiddenUntilReached() {
		FirstLaunchToStage1();
		Launch();
		var gallery = Do("TitleScreenMgr.OnClickEndsBtn");
		// Splitting on the quoted "？？？" gives one more piece than there are matches, so 9 pieces
		// mean 8 hidden entries, and No.8 is the last number shown.
		Assert.Equal(8, gallery.Split("\"？？？\"").Length - 1);
		Assert.Contains("endPrefab(Clone)/NumberLabel \"No.8\"", gallery);

		Assert.DoesNotContain("endsScreen", Do("TitleScreenMgr.OnClickCloseEndsBtn"));
	}

	[Fact]
	public void AdsShowTheListedAppsAndOpenTheirStorePages() {
		// Repository finds the folder that holds stubs, so the ad list comes from stubs/www there.
		Environment.SetEnvironmentVariable("UNITY_WWW_ROOT", Path.Combine(Repository(), "stubs", "www"));
		FirstLaunchToStage1();
		var title = Launch();
		Assert.Contains("jisyaAdRoot/ad1 [app", title);
		Assert.Contains("jisyaAdRoot/ad2 [app", title);
		Assert.DoesNotContain("ad3", title);

		// Either app may land on ad1, so the store link expected is chosen from the image ad1
		// shows: app1.png gives app1, and anything else gives app2.
		var app = title.Contains("ad1 [app1.png]") ? "app1" : "app2";
		Assert.Contains("> opens https://play.google.com/store/apps/details?id=com.example." + app, Do("click ad1"));
	}

	[Fact]
	public void AdsStayHiddenOfflineOrOnABadList() {
		FirstLaunchToStage1();
		// The Play constructor left UNITY_WWW_ROOT null, so this launch has no ad list at all.
		Assert.DoesNotContain("/ad", Launch());

		// The folder under the temp path is reused from run to run: CreateDirectory succeeds when
		// it already exists, and WriteAllText overwrites the file.
		var root = Path.Combine(Path.GetTempPath(), "game-tests-www");
		Directory.CreateDirectory(Path.Combine(root, "files.example", "zisya"));
		// The XML stops in the middle of a tag, so it cannot be parsed; the title must show no ad
		// and log no error line.
		File.WriteAllText(Path.Combine(root, "files.example", "zisya", "app.xml"), "<apps><app image=");
		Environment.SetEnvironmentVariable("UNITY_WWW_ROOT", root);
		var title = Launch();
		Assert.DoesNotContain("/ad", title);
		Assert.DoesNotContain("error", title);
	}

	[Fact]
	public void GameOverFadesToTheEndingAndTheGalleryShowsIt() {
		FirstLaunchToStage1();
		Do("Stage1.OnClickShimi");
		Talk();
		// Joining the drop's output with Talk's lets the sound, the music stop and the ending
		// title be found in either part.
		var end = Do("drop coinDef Stage1.OnDropbaba") + Talk();
		Assert.Contains("> seSource plays SE1", end);
		Assert.Contains("> bgmSource stops", end);
		AssertEnd("熟女好きの変態", end);

		Assert.Contains("Canvas/titleScreen", Do("StageScreenMgr.OnClickTopBtn"));
		var gallery = Do("TitleScreenMgr.OnClickEndsBtn");
		Assert.Contains("endPrefab(Clone)/Text \"熟女好きの変態\"", gallery);
		// One ending is now revealed, so 7 of the 8 entries stay hidden.
		Assert.Equal(7, gallery.Split("\"？？？\"").Length - 1);
	}

	[Fact]
	public void RetryReplaysTheStageFromAFreshStart() {
		FirstLaunchToStage1();
		Do("Stage1.OnClickhoutyou");
		Talk();
		Do("Stage1.OnClickShimi");
		Talk();
		// Meeting the suspect has taken kuroshimi off the field; the retry below must bring it
		// back.
		Assert.Null(scene.Find("kuroshimi"));
		Do("drop coinDef Stage1.OnDropShimi");
		Talk();
		Do("StageScreenMgr.OnClickView 1");
		Talk();
		Do("Stage1.OnClickpanthu");
		Talk();
		Do("drop coinDef Stage1.OnDroppanthu");
		Talk();

		var retry = Do("StageScreenMgr.OnClickRetryBtn");
		Assert.Contains("> seSource plays posiBtnSE", retry);
		Assert.Contains("> bgmSource plays hanyouBGM", retry);
		Assert.Contains("Canvas/stageScreen/Stage1/field/kuroshimi [kuroshimi]", retry);
		Assert.DoesNotContain("endScreen", retry);
		Assert.DoesNotContain("itemSlot", retry);
		Assert.NotNull(scene.Find("kuroshimi"));
		// Retry resets the stage's progress as well, so view 1 no longer shows the suspects that
		// were met before it.
		Assert.DoesNotContain("hannnin", Do("StageScreenMgr.OnClickView 1"));
	}

	[Fact]
	public void ViewChangePlaysTheIntroductionsOnce() {
		FirstLaunchToStage1();
		// View 1 has no introduction before the suspect is met at view 0.
		Assert.DoesNotContain("msgText", Do("StageScreenMgr.OnClickView 1"));
		Assert.Contains("Stage1/field/kuroshimi [kuroshimi]", Do("StageScreenMgr.OnClickView 0", "Stage1.OnClickShimi"));
		Talk();
		Do("drop coinDef Stage1.OnDropShimi");
		// Talking after the coin drop shows no suspects yet; they appear only once view 1 is
		// opened.
		Assert.DoesNotContain("hannnin", Talk());
		var suspects = Do("StageScreenMgr.OnClickView 1");
		Assert.Contains("msgText \"こいつらが容疑者か。全員見事に怪しい・・・\"", suspects);
		Assert.Contains("Stage1/hannnin [hannnin]", suspects);
		Assert.DoesNotContain("Stage1/field", suspects);
		Talk();
		// Going back to view 0 and then to view 1 again shows no message, so the introduction
		// plays once per stage.
		Assert.DoesNotContain("msgText", Do("StageScreenMgr.OnClickView 0", "StageScreenMgr.OnClickView 1"));

		// Stage 9's opening talk does not show the guards; they first show with the introduction
		// at view 1.
		Assert.DoesNotContain("akaoni", AtStage(9));
		var guards = Do("StageScreenMgr.OnClickView 1");
		Assert.Contains("msgText \"鬼が見張ってる、どうしようか･･･\"", guards);
		Assert.Contains("Stage9/field/akaoni [akaoni]", guards);
	}

	/// <summary>
	/// Walks up from the test binaries' folder until one contains a stubs folder. At the filesystem
	/// root GetDirectoryName returns null, and Path.Combine then throws ArgumentNullException.
	/// </summary>
	static string Repository() {
		var folder = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(folder, "stubs"))) {
			folder = Path.GetDirectoryName(folder);
		}
		return folder;
	}
}
