/*
 * Runs a stage in which the player rescues a kizi from a food vendor, using a scaling panel called
 * sei as a staged reveal. Clicking the tori grants an item; dropping that item on the mizuumi
 * tweens sei open, shakes this object, and offers three answers, and only the third grants the
 * ougontori item. Dropping the ougontori on the vendor clears the stage, while buying from the
 * vendor hides the kizi and sends the game to an ending. OnEnable captures sei's authored Y scale
 * once, collapses sei, re-shows the kizi and tori, and resets the ougontori guard.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ステージ4
/// </summary>
public class Stage4 : Stage {

    public Sprite oneesanKao;
    public Sprite momotarouKao;
    public Sprite kiziKao;
    public Sprite toriKao;
    public Sprite MoneesanKao;
    public ItemDef kibidangoDef;
    public ItemDef toriDef;
    public ItemDef ougontoriDef;

    public GameObject Moneesan;
    public GameObject Tori;
    public GameObject Kizi;

    /// <summary>
    /// Panel revealed by scaling on Y. It sits at Y scale 0 except during the Dropmizuumi scene.
    /// </summary>
    public RectTransform sei;
    /// <summary>
    /// Nullable so that the authored Y scale is recorded only on the first OnEnable, before it is
    /// zeroed; capturing it on a later enable would record 0. For example, if the authored Y is 1,
    /// 1 is stored, sei is set to 0, and the later tween returns it to 1.
    /// </summary>
    float? originalSeiScaleY;

    /// <summary>
    /// Set to 1 once the ougontori has been granted, so repeating the third answer does not give a
    /// second one. OnEnable resets it.
    /// </summary>
    public int ougonflg;

    public override void OnStart() {
        Novel(Defo());
    }

    IEnumerator Defo() {
        yield return GetItem(kibidangoDef);
    }

    private void OnEnable(){
        if (!originalSeiScaleY.HasValue) {
            originalSeiScaleY = sei.localScale.y;
        }
        // Keeps X but forces Y to 0 and Z to 1, collapsing the panel vertically.
        sei.localScale = new Vector3(sei.localScale.x, 0, 1);
        // Re-shows the objects that Clickonnesan and Clicktori hide, so a replayed stage starts
        // with both available again.
        Kizi.SetActive(true);
        Tori.SetActive(true);
        ougonflg = 0;
    }

    public void OnClickonnesan() {
        Novel(Clickonnesan());
    }

    IEnumerator Clickonnesan() {
        yield return Msg("唐揚げ買う？ちょうど新鮮な食材が手にはいったところなのよ。", oneesanKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("買うなら、今からさばいてあげるけど", oneesanKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("唐揚げか･･･お腹すいてるけど、どうしよう？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        yield return Options("買う", "買わない");
        HideMsgPanel();
        // Buying hides the kizi before the sound and one-second wait, then yields on the WAKARERO
        // ending; the yield break keeps the refusal branch from running.
        if (selectedOptionIndex == 0) {
            Kizi.SetActive(false);
            App.instance.PlaySE(App.instance.SE5);
            yield return new WaitForSeconds(1f);
            yield return Msg("しばらく待つとあげたての唐揚げが出てきた。", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("お買い上げありがとうございまーす！", oneesanKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("うめー、これ何の肉ですか？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("キジよ･･･", oneesanKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("へー、キジって美味しいなー", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("本当なら、仲間になるはずだったキジが、唐揚げになるとは･･･", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("きじという偵察役を欠いて旅を続けた桃太郎は旅の途中、不意打ちにあい、敗北しましたとさ。", null, NewNovelScreenMgr.FaceType.None);
            yield return stageScreenMgr.GoToEnd(Ends.EndType.WAKARERO, true);
            yield break;
        }
        if (selectedOptionIndex == 1) {
            yield return Msg("そう？美味しいんだけどなー", oneesanKao, NewNovelScreenMgr.FaceType.Left);
        }
    }

    public void OnClickkizi() {
        Novel(Clickkizi());
    }

    IEnumerator Clickkizi() {
        yield return Msg("食われる･･･食われてしまう･･･", kiziKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("どうしたの？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("このままじゃ唐揚げとして揚げられてしまう、誰か助けてくれないかな･･･", kiziKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("助けてあげてもいいけど、仲間になってくれる？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("それぐらいお安いごようです！", kiziKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("唐揚げ屋に何か「キジ」の代わりになるような･･･身代わりを渡そう。", null, NewNovelScreenMgr.FaceType.None);
    }

    public void OnClicktori() {
        Novel(Clicktori());
    }

    /// <summary>
    /// Grants the tori and then hides the tori object, so it can be clicked at most once per
    /// enable.
    /// </summary>
    IEnumerator Clicktori() {
        yield return Msg("コケコー？", toriKao, NewNovelScreenMgr.FaceType.Left);
        yield return GetItem(toriDef);
        Tori.SetActive(false);
    }

    public void OnDropmizuumi() {
        Novel(Dropmizuumi());
    }

    /// <summary>
    /// Requires the tori item. originalSeiScaleY.Value assumes OnEnable has already stored the
    /// scale, and it has whenever a drop can reach this point.
    /// </summary>
    IEnumerator Dropmizuumi() {
        var mizuumi = stageScreenMgr.UseItem(toriDef.itemName, false);
        if (mizuumi) {
            App.instance.PlaySE(App.instance.SE6);
            yield return new WaitForSeconds(1f);
            // Seq waits for the one-second scale-up from 0 to the stored Y before the shake
            // starts.
            yield return Seq(DOTween.Sequence()
                .Append(sei.DOScaleY(originalSeiScaleY.Value, 1f))
                );
            // The shake is played without a yield, so the dialogue begins while this RectTransform
            // is still shaking (1 s, strength 30).
            DOTween.Sequence()
                .Append(GetComponent<RectTransform>().DOShakePosition(1f, 30f))
                .Play();
            yield return Msg("なによー、急に･･･鶏投げないでくれる？わたしここに住んでるんだけど･･･唐揚げの食べかすとか投げられるよりはましだけど･･･", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("一応義務だから聞いとくけど･･･あなたの落とした鶏って", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
            // selectedOptionIndex is 0, 1 or 2 for the three answers. Every branch collapses sei
            // back to Y 0, but only index 2 grants an item.
            yield return Options("普通の鶏", "うこっけい", "君かわいいね");
            HideMsgPanel();
            if (selectedOptionIndex == 0) {
                yield return Msg("そうね･･･そうよね。でもさ、いくら正直だからって何でも許されると思わないでよね！", MoneesanKao, NewNovelScreenMgr.FaceType.Left);

                // In normal flow, OnEnable has already filled originalSeiScaleY, so this check
                // leaves it unchanged and only the collapse below takes effect.
                if (!originalSeiScaleY.HasValue) {
                    originalSeiScaleY = sei.localScale.y;
                }
                sei.localScale = new Vector3(sei.localScale.x, 0, 1);
                yield break;
            }
            if (selectedOptionIndex == 1) {
                yield return Msg("どうみても、普通の鶏だけど･･･嘘つくのはやめてね？", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
                if (!originalSeiScaleY.HasValue) {
                    originalSeiScaleY = sei.localScale.y;
                }
                sei.localScale = new Vector3(sei.localScale.x, 0, 1);
                yield break;
            }
            if (selectedOptionIndex == 2) {
                yield return Msg("･･･そんなこと言われたの生まれて初めて･･･これ、精霊界で珍味として有名な黄金の鶏あげる。ねぇ今度いつデートする？", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
                // ougonflg keeps the answer repeatable without a duplicate grant: a second drop
                // that takes the same answer shows the line but skips GetItem.
                if (ougonflg == 0) {
                    yield return GetItem(ougontoriDef);
                    ougonflg = 1;
                }
                if (!originalSeiScaleY.HasValue) {
                    originalSeiScaleY = sei.localScale.y;
                }
                sei.localScale = new Vector3(sei.localScale.x, 0, 1);
                yield break;
            }
        }
    }

    public void OnDroponeesan() {
        Novel(Droponeesan());
    }

    /// <summary>
    /// The clearing drop: when UseItem succeeds with the ougontori, the vendor trades the kizi for
    /// it, the closing lines play, and StageClear is called.
    /// </summary>
    IEnumerator Droponeesan() {
        var ougon = stageScreenMgr.UseItem(ougontoriDef.itemName, false);
        if (ougon) {
            yield return Msg("なにこれ！？全部金なの！？こんなのもらっていいのかしら？え？代わりにそこのキジが欲しい？", oneesanKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("そんなので良ければいいわよ！いやーこれ一体いくらで売れるのかしら･･･唐揚げやなんて辞めて、豪遊しよっと", oneesanKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ありがとうございます！桃太郎さん！一生ついて行きます！え？鬼ヶ島の場所ですか？私が案内しますよ！", kiziKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("キジが仲間になった！これで桃太郎の三匹のお供がそろいました！ついに鬼を倒しに、鬼ヶ島へと行く時がきました！", null, NewNovelScreenMgr.FaceType.None);
            stageScreenMgr.StageClear();
        }
    }
}
