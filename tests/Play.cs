using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scene and commands, as a player would. Each test starts
/// from empty PlayerPrefs in a file of its own, so its first launch shows the opening.
/// </summary>
public abstract class Play : IDisposable
{
	protected const string Next = "NewNovelScreenMgr.OnClickNext";
	protected Scene scene;

	protected Play() {
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt"));
		Environment.SetEnvironmentVariable("UNITY_WWW_ROOT", null);
		PlayerPrefs.DeleteAll();
	}

	public void Dispose() {
		scene?.Dispose();
	}

	protected string Launch() {
		scene?.Dispose();
		scene = new Scene();
		return scene.Do("");
	}

	/// <summary>Runs the commands and returns what the last one shows.</summary>
	protected string Do(params string[] commands) {
		var shown = "";
		foreach (var command in commands) {
			shown = scene.Do(command);
		}
		return shown;
	}

	/// <summary>Taps through messages and got items until none shows; returns all they showed.</summary>
	protected string Talk() {
		var shown = "";
		for (int i = 0; i < 40 && (scene.Find("msgPanel") != null || scene.Find("getItemPanel") != null); i++) {
			shown += scene.Do(Next);
		}
		return shown;
	}

	protected string Choose(int option) {
		return scene.Do("NewNovelScreenMgr.OnClickOption " + option) + Talk();
	}

	/// <summary>First launch: the opening, then stage 1 starts by itself.</summary>
	protected void FirstLaunchToStage1() {
		Launch();
		Do(Next);
	}

	/// <summary>
	/// A later launch, every stage opened, then stage n from its button, with its start talked
	/// through; returns what the talk showed.
	/// </summary>
	protected string AtStage(int stageNumber) {
		FirstLaunchToStage1();
		Launch();
		Do("TitleScreenMgr.EnableAllStages", "TitleScreenMgr.OnClickStartBtn", "click stageBtn" + stageNumber);
		return Talk();
	}

	protected static void AssertEnd(string title, string shown) {
		Assert.Contains("> bgmSource plays sabisiiMuraBGM", shown);
		Assert.Contains("endScreen/endTitle \"" + title + "\"", shown);
	}

	protected static void AssertClear(string shown) {
		Assert.Contains("> bgmSource stops", shown);
		Assert.Contains("Canvas/stageScreen/clearScreen", shown);
	}
}
