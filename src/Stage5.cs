/*
 * Stage script in which clicks and item drops on characters start dialogue coroutines through the
 * inherited Novel, Msg, Options and GetItem helpers. The kibidango item given at start can be
 * dropped on the lake to raise the sei object. The lowered and restored Y scale of sei is tracked
 * in originalSeiScaleY. A choice at the lake then grants the masakri item or sends play to an
 * ending. Dropping masakri on kintarou clears the stage.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class Stage5 : Stage
{
	public ItemDef kibidangoDef;
	public ItemDef masakriDef;

    public Sprite kintarouKao;
    public Sprite momotarouKao;
    public Sprite kumaKao;
    public Sprite kikoriKao;
    public Sprite MoneesanKao;

    public GameObject kikori;
    public GameObject Moneesan;

    public RectTransform sei;
    /// <summary>
    /// Nullable, so "not yet captured" stays distinct from a captured scale of 0. Dropmizuumi reads
    /// .Value, so OnEnable must have run before the lake drop.
    /// </summary>
    private float? originalSeiScaleY;

    public override void OnStart()
	{
		// kikori is shown on every start and is hidden only by Clickkikori.
		kikori.SetActive(true);

		Novel(Defo());
	}

    IEnumerator Defo()
    {
		yield return GetItem(kibidangoDef);
	}

    private void OnEnable()
    {
        // Captures the scale only on the first enable. After that, sei has been collapsed to 0, so
        // capturing again on a later enable would store 0 and leave the lake tween nothing to grow
        // to.
        if (!originalSeiScaleY.HasValue)
        {
            originalSeiScaleY = sei.localScale.y;
        }
        // Collapses sei to zero height so it stays invisible until Dropmizuumi tweens it back; z
        // is reset to 1.
        sei.localScale = new Vector3(sei.localScale.x, 0, 1);
    }

    public void OnClickkintarou()
    {
        Novel(Clickkintarou());
    }

    IEnumerator Clickkintarou()
    {
        yield return Msg("やべぇよ、やべぇよ", kintarouKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("どうしたの？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("俺、金太郎っていうんだけどよ。熊と勝負することになってるんだけど･･･", kintarouKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("愛用してるまさかりなくしちゃってさ、不安でしょうがないよ。", kintarouKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("あれがなくちゃ、負けちゃうよ。誰かなんとかしてくれないかな", kintarouKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("まさかりをなくしたそうだ･･･探してあげようか",momotarouKao, NewNovelScreenMgr.FaceType.Right); 
    }

    public void OnClickkuma()
    {
        Novel(Clickkuma());
    }

    IEnumerator Clickkuma()
    {
        yield return Msg("クマー", kumaKao, NewNovelScreenMgr.FaceType.Left);
    }

    public void OnDropkuma()
    {
        Novel(Dropkuma());
    }

    IEnumerator Dropkuma()
    {
        // A successful kibidango drop on kuma only plays dialogue and changes no stage state.
        bool Kuma = stageScreenMgr.UseItem(kibidangoDef.itemName, false);

        if (Kuma)
        {
            yield return Msg("団子美味しいクマー、仲間になるクマー。他の仲間も美味しそうクマー", kumaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("結構です･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        }
    }


    public void OnClickkikori()
    {
        Novel(Clickkikori());
    }

    IEnumerator Clickkikori()
    {
        yield return Msg("ここで何してるんですか？", momotarouKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("この泉に斧を投げて、正直に答えたら、いいものもらえるって聞いたんだけど、出てこないんだよ。", kikoriKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("しかたないから、そこらへんに落ちてたまさかりも投げてみたけど、全然反応ないんだべ。", kikoriKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("まったくとんでもないデマだったべ。帰って寝るべ", kikoriKao, NewNovelScreenMgr.FaceType.Right);
        // Hidden partway through the dialogue so the woodcutter is gone before the closing line.
        kikori.SetActive(false);
        yield return Msg("どうも、木こりが金太郎のまさかりを拾ってこの湖に投げ込んでしまったようだ･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);
    }

    public void OnDropmizuumi()
    {
        Novel(Dropmizuumi());
    }

    IEnumerator Dropmizuumi()
    {
        bool mizuumi = stageScreenMgr.UseItem(kibidangoDef.itemName, true);

        if (mizuumi)
        {
            // Sound, a one-second pause, then a one-second scale tween that Seq waits on, so sei
            // has fully grown before the shake and dialogue begin.
            App.instance.PlaySE(App.instance.SE6);
            yield return new WaitForSeconds(1);

            yield return Seq(DOTween.Sequence()
                .Append(sei.DOScaleY(originalSeiScaleY.Value, 1))
                );

            // Shakes this stage's own RectTransform for 1 second with strength 30, vibrato 10 and
            // randomness 90, no snapping and fading out. It is played but not awaited, so it runs
            // while the first message appears.
            DOTween.Sequence()
                .Append(GetComponent<RectTransform>().DOShakePosition(1, 30, 10, 90, false, true)
                )
            .Play();

            yield return Msg("こら、さすがに食べ物を投げちゃ駄目でしょ･･･ってあれ！！あなたは先日の･･･", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("あ", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("この間は休暇中だったので温泉で失礼しました。それにしてもわざわざ会いに来てくださるなんて･･･精、感激！", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ところで･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Options(new string[] { "今日も可愛いね", "まさかり返してくれない？" });

			// The option panel is hidden after the choice and before either branch shows messages.
			HideMsgPanel ();

			if (selectedOptionIndex == 0) {
				yield return Msg ("そうですか？ふふふ、他に何かご用ですか？", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
				yield return Msg ("まさかり返してくれない？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
				yield return Msg ("まさかりですか？どうぞ", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
				yield return GetItem (masakriDef);
				// After the masakri is granted, sei is collapsed again the same way as in
				// OnEnable, so the lake returns to its hidden state.
				if (!originalSeiScaleY.HasValue)
				{
					originalSeiScaleY = sei.localScale.y;
				}
				sei.localScale = new Vector3(sei.localScale.x, 0, 1);
				yield break;
			} else if (selectedOptionIndex == 1) {
				yield return Msg ("まさかりって･･･さっきの木こりが投げてきた奴ですか？え、まさかあなたあの木こりとぐるだったんですか？", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
				yield return Msg ("ってことは、その気もないのに私を弄んでたんですね！！どうり、黄金の鶏をあげたのに音沙汰がないと思いました。", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
				yield return Msg ("女の子をだますなんて最低です！！", MoneesanKao, NewNovelScreenMgr.FaceType.Left);
				yield return Msg ("湖の精を怒らせてしまった。先に褒めて機嫌をとっておけばよかった･･･",null, NewNovelScreenMgr.FaceType.None);

				// Choice index 1 ends the run with the ROLICON ending instead of clearing the
				// stage.
				yield return stageScreenMgr.GoToEnd (Ends.EndType.ROLICON);

				yield break;
			} 
		}
    }

    public void OnDropkintarou()
    {
        Novel(Dropkintarou());
    }

    IEnumerator Dropkintarou()
    {
        // StageClear is reached only if the masakri use succeeds; in this stage masakri is granted
        // only by the first choice at the lake.
        bool masakari = stageScreenMgr.UseItem(masakriDef.itemName, false);

        if (masakari)
        {
            yield return Msg("おぉ！！ありがとう！！これで安心して熊と相撲勝負が出来るよ！！", kintarouKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("相撲の土俵の線を描くのにこのまさかりがちょうどいいんだよ！", kintarouKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("そういう使い方！？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("それにしても、本当にありがとうな！もし困ったことがあったら俺を呼べよ！", kintarouKao, NewNovelScreenMgr.FaceType.Left);

            yield return Msg("そうだな、じゃあまたいつか！", momotarouKao, NewNovelScreenMgr.FaceType.Right);

            yield return Msg("金太郎との出会い･･･それが役に立つ日がくるのかこないのか･･･", null, NewNovelScreenMgr.FaceType.None);

            stageScreenMgr.StageClear();
        }
	}

}
