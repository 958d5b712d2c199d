/*
 * Plays each stage to its clear, checked by AssertClear, and to its endings, checked by AssertEnd.
 * Stage 1 comes from the first launch; stages 2 to 9 come through AtStage, which unlocks every
 * stage and talks through the stage's start. Retries go through OnClickRetryBtn, usually followed
 * by Talk to pass the stage's opening lines again before the next path is played.
 */
using UnityEngine;
using Xunit;

/// <summary>Each stage to its clear and to each of its endings.</summary>
public class StageTests : Play
{
	[Fact]
	public void Stage1ClearsWithThreeKibidangoAndOpensStage2() {
		FirstLaunchToStage1();
		Do("Stage1.OnClicktubo", "Stage1.OnClickdango");
		Talk();
		Do("Stage1.OnClickdango2");
		Talk();
		Do("drop momoDef Stage1.OnDropzizi");
		Talk();
		// Three kibidango dropped one after another on baba clear the stage, and
		// App.clearedStageNumber is read straight from the game's static state.
		Do("drop kibidangoDef Stage1.OnDropbaba", "drop kibidangoDef Stage1.OnDropbaba", "drop kibidangoDef Stage1.OnDropbaba");
		AssertClear(Talk());
		Assert.Equal(1, App.clearedStageNumber);

		Assert.Contains("> bgmSource plays hanyouBGM", Do("StageScreenMgr.OnClickTopBtn"));
		var select = Do("TitleScreenMgr.OnClickStartBtn");
		Assert.Contains("stageBtn2 (button)", select);
		// Clearing stage 1 unlocks only stage 2; stage 3 stays locked.
		Assert.Contains("stageBtn3 (locked)", select);
	}

	[Fact]
	public void Stage1EndsWithTheCoinToTheGrandmotherOrTheKnifeToTheGrandfather() {
		FirstLaunchToStage1();
		Do("Stage1.OnClickShimi");
		Talk();
		Do("drop coinDef Stage1.OnDropbaba");
		AssertEnd("熟女好きの変態", Talk());

		// The retry and the first tap share one Do, since stage 1 has no opening talk to pass
		// after a retry.
		Do("StageScreenMgr.OnClickRetryBtn", "Stage1.OnClickhoutyou");
		Talk();
		Do("drop houtyouDef Stage1.OnDropzizi");
		AssertEnd("ぐれた桃太郎", Talk());
	}

	[Fact]
	public void Stage1ClearsByAccusingTheBlackSuspect() {
		FirstLaunchToStage1();
		Do("Stage1.OnClickShimi");
		Talk();
		Do("drop coinDef Stage1.OnDropShimi");
		Talk();
		Do("Stage1.OnClickhannin");
		Talk();
		// The same coin that ends the game when given to baba clears it here, once it has gone to
		// Shimi and the culprit has been met.
		Do("drop coinDef Stage1.OnDrophannin");
		AssertClear(Talk());
	}

	[Fact]
	public void Stage2ClearsWithTheOwnerThenTheSnackToTheDog() {
		AtStage(2);
		Do("Stage2.OnClickkainushi");
		Talk();
		Choose(0);
		Do("drop kainushiDef Stage2.OnDropinu");
		Talk();
		Do("drop oyatuDef Stage2.OnDropinu");
		AssertClear(Talk());
	}

	[Fact]
	public void Stage2EndsByCallingThePoliceOrTouchingThePoisonSlime() {
		AtStage(2);
		Do("click gomibako");
		Talk();
		Do("Stage2.OnClickTegami");
		Talk();
		Do("Stage2.OnClicktantei");
		Talk();
		var police = Choose(0);
		Assert.Contains("探偵が警察に連れて行かれた。事情聴取では", police);
		AssertEnd("連れて行かれた探偵", police);

		Do("StageScreenMgr.OnClickRetryBtn");
		// After the retry the opening talk has no detective in it, so the earlier visit to him was
		// reset.
		Assert.DoesNotContain("Stage2/tantei", Talk());
		Assert.Contains("プリンの容器", Do("click gomibako"));
		Talk();
		// The text after the method name is passed as its argument.
		Do("Stage2.OnClickPoisonSlime PoisonSlime");
		AssertEnd("熟女好きの変態", Talk());
	}

	[Fact]
	public void Stage3ClearsWithTheJawSendsTheCrabsAwayWithThePersimmonAndEndsWithKibidangoToTheMonkey() {
		AtStage(3);
		Do("Stage3.OnClickago");
		Talk();
		Do("drop agoDef Stage3.OnDropago");
		AssertClear(Talk());

		// The crab may show in the retry's output or in the talk after it, so both are searched
		// together.
		Assert.Contains("Stage3/field/Kani [Kani]", Do("StageScreenMgr.OnClickRetryBtn") + Talk());
		Do("Stage3.OnClickkani");
		Talk();
		Choose(0);
		Do("drop kakiDef Stage3.OnDropkani");
		var gone = Talk();
		// Only the text after the first "危なかった" is checked; if that line is missing, Substring(-1)
		// throws and the test fails.
		Assert.DoesNotContain("Kani", gone.Substring(gone.IndexOf("危なかった")));
		Do("drop kibidangoDef Stage3.OnDropsaru");
		AssertEnd("柿に倒れた桃太郎", Talk());
	}

	[Fact]
	public void Stage4ClearsWithTheGoldenBirdAndEndsByBuyingKaraage() {
		AtStage(4);
		Do("Stage4.OnClicktori");
		Talk();
		Do("drop toriDef Stage4.OnDropmizuumi");
		Talk();
		// The third option of the question asked at the lake.
		Choose(2);
		Do("drop ougontoriDef Stage4.OnDroponeesan");
		AssertClear(Talk());

		Do("StageScreenMgr.OnClickRetryBtn");
		Talk();
		Do("Stage4.OnClickonnesan");
		Talk();
		AssertEnd("連れて行かれた探偵", Choose(0));
	}

	[Fact]
	public void Stage5ClearsByComplimentingTheSpiritAndEndsByAskingOutright() {
		AtStage(5);
		Do("drop kibidangoDef Stage5.OnDropmizuumi");
		Talk();
		Choose(0);
		Do("drop masakriDef Stage5.OnDropkintarou");
		AssertClear(Talk());

		Do("StageScreenMgr.OnClickRetryBtn");
		Talk();
		Do("drop kibidangoDef Stage5.OnDropmizuumi");
		Talk();
		AssertEnd("怒った湖の精", Choose(1));
	}

	[Fact]
	public void Stage6ClearsWhenTheChildrenAreFedFirstAndEndsWhenNot() {
		AtStage(6);
		Do("drop kibidangoDef Stage6.OnDropkodomo");
		Talk();
		// The kibidango went to the children first, so here the book urashima2Def clears the
		// stage; in the retry below, urashima1Def is given without that first step and brings the
		// ending.
		FishTheBookAndGiveIt();
		Do("drop urashima2Def Stage6.OnDropkodomo");
		AssertClear(Talk());

		Do("StageScreenMgr.OnClickRetryBtn");
		Talk();
		FishTheBookAndGiveIt();
		Do("drop urashima1Def Stage6.OnDropkodomo");
		AssertEnd("やられた浦島太郎", Talk());
	}

	/// <summary>
	/// Shared by both paths of stage 6: meet urashima, fish with turiDef at the sea, then give him
	/// ryuukyuuDef, talking through after each step.
	/// </summary>
	void FishTheBookAndGiveIt() {
		Do("Stage6.OnClickurashima");
		Talk();
		Do("drop turiDef Stage6.OnDropumi");
		Talk();
		Do("drop ryuukyuuDef Stage6.OnDropurashima");
		Talk();
	}

	[Fact]
	public void Stage7ClearsByFightingAndEndsByFleeingOrFeedingTheGuard() {
		AtStage(7);
		Do("Stage7.OnClickoni");
		Talk();
		// Option 0 fights and clears, and option 1 flees to an ending; the third path skips the
		// question and feeds kibidango to the guard.
		AssertClear(Choose(0));

		Do("StageScreenMgr.OnClickRetryBtn");
		Talk();
		Do("Stage7.OnClickoni");
		Talk();
		AssertEnd("逃げ帰った臆病者", Choose(1));

		Do("StageScreenMgr.OnClickRetryBtn");
		Talk();
		Do("drop kibidangoDef Stage7.OnDroponi");
		AssertEnd("きび団子を求める鬼", Talk());
	}

	[Fact]
	public void Stage8ClearsWhenTheDumplingIsGivenAfterARefusal() {
		AtStage(8);
		Do("drop kibidangoDef Stage8.OnDroponimusume");
		Talk();
		// Refusing first brings this reply, and giving the dumpling after it clears the stage.
		Assert.Contains("じゃあ、わたさないでよ！", Choose(1));
		AssertClear(Choose(0));
	}

	[Fact]
	public void Stage9ClearsWhenEachGuardMeetsWhatItFears() {
		AtStage(9);
		Do("Stage9.OnClickinu");
		Talk();
		// Each guard gets its own animal, and only after the third one does the line saying every
		// guard is beaten come up, together with the clear.
		Do("drop inuDef Stage9.OnDropaka");
		Talk();
		Do("drop saruDef Stage9.OnDropao");
		Talk();
		Do("drop kiziDef Stage9.OnDropmidori");
		var shown = Talk();
		Assert.Contains("これで見張りの鬼を全員倒した･･･", shown);
		AssertClear(shown);
	}
}
