/*
 * Stage script for a gate guarded by oni, offering a dialogue choice on click and reacting to a
 * kibidango drop. Choosing to fight calls StageClear even though the dialogue describes a defeat.
 * Choosing to flee leads to the DARK_ELF ending, and a successful kibidango drop leads to the
 * HOUTI ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage7 : Stage
{
    public ItemDef kibidangoDef;
    public Sprite momotarouKao;
    public Sprite oniKao;
    public Sprite inuKao;
    public Sprite saruKao;
    public Sprite kiziKao;

    public override void OnStart()
    {
        Novel(Defo());
    }

    IEnumerator Defo()
    {
        yield return GetItem(kibidangoDef);
    }

    public void OnClickoni()
    {
        Novel(Clickoni());
    }

    IEnumerator Clickoni()
    {
        yield return Msg("ここは通さないぞ", oniKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("困った。最近きび団子しか食べてないから、力が出ないぞ･･･ここは三匹になんとかしてもらおうか", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        // The branches below read the inherited selectedOptionIndex once Options returns, taking 0
        // as the first string and 1 as the second.
        yield return Options(new string[] { "戦う", "逃げる" });

        HideMsgPanel();

        if (selectedOptionIndex == 0)
        {
            yield return Msg("いけ犬！猿！キジ！倒してくれ！！", momotarouKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("おらー！！", oniKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("きゃいん", inuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ぐおぉ", saruKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("無念！！", kiziKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ぎゃー！！強い！", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("鬼の門番に敗北した桃太郎は、鬼の牢獄に入れられた。", null, NewNovelScreenMgr.FaceType.None);
            // Losing this fight still clears the stage, so play moves on instead of ending.
            stageScreenMgr.StageClear();

            yield break;
        }
        else if(selectedOptionIndex == 1)
        {
            yield return Msg("逃げるぞ！俺は！", momotarouKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("逃げる者は追わず･･･", oniKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("その後、桃太郎は村へ帰ったが、鬼ヶ島までいって、鬼から逃げてきた臆病者として村でバカにされましたが、", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("おばあさんとおじいさんは桃太郎が無事で帰ってきたことに何より喜びましたとさ。", null, NewNovelScreenMgr.FaceType.None);
            yield return stageScreenMgr.GoToEnd(Ends.EndType.DARK_ELF);

            yield break;
        }

        // Reached only when selectedOptionIndex is neither 0 nor 1, in which case nothing happens.
        yield break;
    }

    public void OnDroponi()
    {
        Novel(Droponi());
    }

    IEnumerator Droponi()
    {
        // Any successful drop here goes straight to an ending; nothing else in this stage uses the
        // kibidango.
        bool dango = stageScreenMgr.UseItem(kibidangoDef.itemName, false);
        if (dango)
        {
            yield return Msg("なにこれ、うめー！！もっとないのか？", oniKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("あと二つあります", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("よこせー！！", oniKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("あっー！！！", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("きび団子を求める鬼の門番に桃太郎はやられてしまいましたとさ。", null, NewNovelScreenMgr.FaceType.None);

            yield return stageScreenMgr.GoToEnd (Ends.EndType.HOUTI);
        }
    }
}
