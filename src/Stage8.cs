/*
 * Stage script for a jail scene with one character, onimusume, who reacts to a click with a
 * dialogue choice and to a kibidango drop with a yes/no question. The click branches only show
 * dialogue and change no state. Answering yes to the drop question is the only path in this stage
 * to StageClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage8 : Stage
{
	public ItemDef kibidangoDef;
	public Sprite momotarouKao;
	public Sprite oniKao;
	public override void OnStart()
	{
		Novel (Defo ());
	}
     	
	IEnumerator Defo()
	{
		yield return GetItem (kibidangoDef);
	}

	public void OnClickonimusume()
	{
		Novel (Clickonimusume ());
	}

	IEnumerator Clickonimusume()
	{
		
		yield return Msg ("なに？何のよう？出してはあげないよ",  oniKao,NewNovelScreenMgr.FaceType.Left);
		yield return Options(new string[] { "助けてくれ", "なんでもない" });

		HideMsgPanel ();

		// Index 0 is the first option and 1 the second; neither branch changes state, so the click
		// can be repeated freely.
		if (selectedOptionIndex == 0) {
			yield return Msg ("なんで私が助けないといけないの？", oniKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("あんた鬼ヶ島を襲った賊でしょ？それでもさすがに処刑可哀想だけどねー", oniKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("処刑されるのか･･･なんとかしないと･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("でも俺がもってるものといったら･･･アレしかないけど", momotarouKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		} else if (selectedOptionIndex == 1) 
		{
			yield return Msg ("そう？ま、最後の夜なんだし、大人しくしてなさい",  oniKao,NewNovelScreenMgr.FaceType.Left);
			yield break;
		}

	}

	public void OnDroponimusume()
	{
		Novel (Droponimusume ());
	}

	IEnumerator Droponimusume()
	{
		// The kibidango is required before the yes/no question is asked.
		bool dango = stageScreenMgr.UseItem (kibidangoDef.itemName, false);

		if (dango) {
			yield return Msg ("なにこれ？くれるの？", oniKao,NewNovelScreenMgr.FaceType.Left);
			yield return Options (new string[] { "はい", "いいえ" });

			HideMsgPanel ();

			// Repeats the question. Each "no" (index 1) shows a reply and asks again. A "yes"
			// (index 0) plays the clear dialogue and exits through yield break. The loop stops
			// without a result only if selectedOptionIndex ends up as neither value.
			while(selectedOptionIndex == 0 || selectedOptionIndex == 1)
			{
				if (selectedOptionIndex == 0)
				{
					yield return Msg ("これから死ぬかもって時に、鬼に団子をくれるなんて、変な奴ね･･･", oniKao, NewNovelScreenMgr.FaceType.Left);
					yield return Msg ("ま、でもせっかくだからもらっておくわ、もぐもぐ･･･", oniKao, NewNovelScreenMgr.FaceType.Left);
					yield return Msg ("これでどうにかならない･･･ならないよなー･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);
					yield return Msg ("それにしても毒が入ってるかもしれないのに、よく食べるな･･･鬼っていうのはバカなのかな？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
					yield return Msg ("ぐふっ！！", oniKao, NewNovelScreenMgr.FaceType.Left);
					yield return Msg ("ど、どうした？もしかして、ま、まずかった？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
					yield return Msg ("ねぇ、そういえばあんた名前なんていうの？", oniKao, NewNovelScreenMgr.FaceType.Left);
					yield return Msg ("桃太郎だけど･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);
					yield return Msg ("桃太郎か･･･ねぇ、助けてあげようか？", oniKao, NewNovelScreenMgr.FaceType.Left);
					yield return Msg ("え！？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
					yield return Msg ("そのかわり･･･私とつきあってくれる？", oniKao, NewNovelScreenMgr.FaceType.Left);
					yield return Msg ("えぇ！？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
					yield return Msg ("桃太郎は鬼の娘に惚れられた！きび団子はどうやらほれ薬のような効果があったようだ！？",null, NewNovelScreenMgr.FaceType.None);
					// Clearing here follows the last message, so the full confession dialogue
					// always plays first.
					stageScreenMgr.StageClear ();
					yield break;
				} else if (selectedOptionIndex == 1)
				{
					yield return Msg ("じゃあ、わたさないでよ！", oniKao, NewNovelScreenMgr.FaceType.Left);
					yield return Options (new string[] { "はい", "いいえ" });
				}
			}
		}
	}
}
