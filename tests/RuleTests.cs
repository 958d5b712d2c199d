/*
 * Checks the rules the jobs rest on, starting each test from stage 1 or from stage 3 through
 * AtStage: how items are got, kept or used up, how messages and faces step, how options branch,
 * and which progress a new Launch still shows.
 */
using Xunit;

/// <summary>The rules the jobs rest on: items, dialogue, options and what lasts across launches.</summary>
public class RuleTests : Play
{
	[Fact]
	public void GotItemsEnterTheInventoryAndOnlyTheDraggedOneIsUsed() {
		FirstLaunchToStage1();
		var got = Do("Stage1.OnClickhoutyou");
		Assert.Contains("getItemText \"houtyouDef\"", got);
		Assert.Contains("itemSlot1 \"houtyouDef\"", got);
		Talk();
		Do("Stage1.OnClicktubo", "Stage1.OnClickdango");
		Talk();

		// Kibidango dropped on momo changes nothing, but the knife makes momo go with SE2 and
		// stays in slot 1, so only some drops use up the item.
		Do("drop kibidangoDef Stage1.OnDropmomo");
		Assert.NotNull(scene.Find("momo"));
		var kept = Do("drop houtyouDef Stage1.OnDropmomo");
		Assert.Contains("> seSource plays SE2", kept);
		Assert.Null(scene.Find("momo"));
		Assert.Contains("itemSlot1 \"houtyouDef\"", kept);

		Do("Stage1.OnDropbaba");
		// With no item dragged, OnDropzizi shows no message.
		Assert.DoesNotContain("msgText", Do("Stage1.OnDropzizi"));
		var consumed = Do("drop kibidangoDef Stage1.OnDropbaba");
		// The kibidango given to baba is gone from every slot, while the knife stays in slot 1.
		Assert.DoesNotContain("kibidangoDef", consumed);
		Assert.Contains("itemSlot1 \"houtyouDef\"", consumed);
	}

	[Fact]
	public void MessagesShowOneLineATapWithTheFaceOnTheSpeakersSide() {
		FirstLaunchToStage1();
		var left = Do("Stage1.OnClickMarchant");
		Assert.Contains("msgText \"お金持ってきたら聖剣売ってやるぜ。\"", left);
		Assert.Contains("leftFace [bukiyaKao]", left);
		Assert.DoesNotContain("rightFace", left);
		var right = Do(Next);
		// The face moves to the speaker's side on each tap, and only one side shows at a time.
		Assert.Contains("rightFace [bukiyaKao]", right);
		Assert.DoesNotContain("leftFace", right);
		Do(Next);
		Assert.DoesNotContain("novelScreen", Do(Next));

		Do("Stage1.OnClickhoutyou");
		Talk();
		Do("drop houtyouDef Stage1.OnDropzizi", Next);
		var narration = Do(Next);
		Assert.Contains("msgText \"桃太郎はきび団子探しのストレスでぐれましたとさ。\"", narration);
		Assert.DoesNotContain("Face", narration);
	}

	[Fact]
	public void OptionsTakeTheChosenBranchAndRefusingAsksAgain() {
		AtStage(3);
		Do("Stage3.OnClickkani");
		var asked = Talk();
		Assert.Contains("optionBtn0 \"する\" (button)", asked);
		Assert.Contains("optionBtn1 \"しない\" (button)", asked);
		Assert.DoesNotContain("optionBtn2", asked);

		var again = Choose(1);
		Assert.Contains("msgText \"そこをなんとか･･･\"", again);
		Assert.Contains("optionBtn0 \"する\"", again);
		Assert.Contains("itemSlot2 \"kakiDef\"", Choose(0));

		Do("Stage3.OnClickkani");
		Talk();
		// Option 5, past the two offered, leaves no option button on screen.
		Assert.DoesNotContain("optionBtn", Choose(5));
	}

	[Fact]
	public void ProgressAndEndingsLastAcrossLaunches() {
		FirstLaunchToStage1();
		Do("Stage1.OnClickShimi");
		Talk();
		Do("drop coinDef Stage1.OnDropbaba");
		Talk();
		Launch();
		Do("TitleScreenMgr.EnableAllStages");

		// A fresh launch still shows stage 9 unlocked and the ending that was reached in the
		// earlier launch.
		Launch();
		Assert.Contains("stageBtn9 (button)", Do("TitleScreenMgr.OnClickStartBtn"));
		Assert.Contains("Text \"熟女好きの変態\"", Do("TitleScreenMgr.OnClickEndsBtn"));
	}
}
