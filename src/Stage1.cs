/*
 * A puzzle stage in which taps pick items up or start dialogue, and item drops on characters
 * decide the outcome. Each public handler wraps a private coroutine in Novel. Drop handlers ask
 * stageScreenMgr.UseItem about one item, branch on the bool it returns, and end in GoToEnd with an
 * ending type or in StageClear. State lives in flags that OnEnable resets: dangoflg counts
 * dumplings handed to the grandmother, shimimiseta reveals the suspects and unlocks the OnView
 * intro, the three suspect flags gate accusations until that suspect has been talked to, and
 * consumedCoin and showedSword drive the merchant.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Stage1 : Stage {
	public GameObject kuroshimi;
	public GameObject hannnin;
	public GameObject ika;
	public GameObject panthu;
	public GameObject tubo;
	public GameObject waretatubo;
	public GameObject kibidango;
	public GameObject kibidango2;
	public GameObject houtyou;
	public GameObject momo;

	public ItemDef coinDef;
	public ItemDef kibidangoDef;
	public ItemDef houtyouDef;
	public ItemDef momoDef;

	public Sprite normalSlimeSprite;
	public Sprite attackedSlimeSprite;
	
	public Sprite tanteiKao;
	public Sprite zyosyuKao;
	public Sprite hannninKao;
	public Sprite ikaKao;
	public Sprite panthuKao;
	public Sprite higaishaKao;
	public Sprite slime1Kao;
	public Sprite slime2Kao;
	public Sprite bukiyaKao;
	public Sprite[] slashes;
	public Sprite Kaonashi;

	public RectTransform maouSlime;

	/// <summary>
	/// Captured on the first enable only, so later enables can undo the growth that ClickMaouSlime
	/// applies to the boss slime.
	/// </summary>
	Vector3? originalMaouSlimeScale;

	bool dragSetumei;
	bool boughtDokukesi;
	bool shimimiseta;
	bool ikaflg;
	bool hanninflg;
	bool panthuflg;
	int flgview;
	/// <summary>
	/// Incremented once per dumpling successfully dropped on the grandmother; the stage clears when
	/// it reaches exactly 3.
	/// </summary>
	int dangoflg;

	/// <summary>
	/// Runs on every enable, so re-entering the stage restores objects, alpha, sprites and flags to
	/// their starting state.
	/// </summary>
	void OnEnable() {//開始（常に）
		flgview = 0;
		shimimiseta = false;
		ikaflg = false;
		hanninflg = false;
		panthuflg = false;
		consumedCoin = 0;
		// The first pass records the scale; every later pass writes it back.
		if (!originalMaouSlimeScale.HasValue) {
			originalMaouSlimeScale = maouSlime.localScale;
		} else {
			maouSlime.localScale = originalMaouSlimeScale.Value;
		}
		// Every child of the first child is reactivated and, unless it is named TapArea, made
		// fully opaque, undoing the fade and deactivation done by ClickSlime and similar effects.
		var root = transform.GetChild(0);
		for (int i = 0; i < root.childCount; ++i) {
			var child = root.GetChild(i);
			child.gameObject.SetActive(true);
			Image image = child.GetComponent<Image>();
			if (image != null && image.name != "TapArea") {
				Globals.SetAlpha(image, 1.0f);
			}
			// Children named Slime get their normal sprite back and their Slash child hidden; each
			// such child is expected to have a child called Slash, or Find returns null here.
			if (child.name == "Slime") {
				child.GetComponent<Image>().sprite = normalSlimeSprite;
				child.transform.Find("Slash").gameObject.SetActive(false);
			}
		}
		dragSetumei = false;
		showedSword = false;
		dangoflg = 0;
		// These explicit states come after the loop, so they override it for any of these objects
		// that the loop has just reactivated.
		tubo.SetActive(true);
		waretatubo.SetActive(false);
		kibidango.SetActive(false);
		houtyou.SetActive(true);
		momo.SetActive(true);
		kibidango2.SetActive(true);
		hannnin.SetActive(false);
		ika.SetActive(false);
		panthu.SetActive(false);
		// The sword starts inactive and fully transparent so that the fade-in in DropAtMarchant
		// starts from invisible.
		sword.gameObject.SetActive(false);
		Globals.SetAlpha(sword, 0f);
	}
	public void OnClickShimi() {
		Novel(ClickShimi());
	}
	private System.Collections.IEnumerator ClickShimi() {//黒いしみをクリック（１回目）
		yield return GetItem(coinDef);
		kuroshimi.gameObject.SetActive(false);
	}
	/// <summary>
	/// No coroutine is needed here: the pot swaps to its broken version at once and reveals the
	/// dumpling that OnClickdango picks up.
	/// </summary>
	public void OnClicktubo() {
		App.instance.PlaySE(App.instance.SE3);
		tubo.gameObject.SetActive(false);
		waretatubo.gameObject.SetActive(true);
		kibidango.SetActive(true);
	}
	public void OnClickdango() {
		Novel(Clickdango());
	}
	/// <summary>
	/// The dumpling stays visible until the item panel has finished.
	/// </summary>
	private System.Collections.IEnumerator Clickdango() {
		yield return GetItem(kibidangoDef);
		kibidango.SetActive(false);
	}
	public void OnClickhoutyou() {
		Novel(Onhoutyou());
	}
	private System.Collections.IEnumerator Onhoutyou() {
		yield return GetItem(houtyouDef);
		houtyou.SetActive(false);
	}
	public void OnDropmomo() {
		Novel(onmomo());
	}
	/// <summary>
	/// The peach disappears only when UseItem reports true for the knife; any other drop does
	/// nothing.
	/// </summary>
	private System.Collections.IEnumerator onmomo() {
		bool houtyouUsed = stageScreenMgr.UseItem(houtyouDef.itemName, false);
		if (houtyouUsed) {
			App.instance.PlaySE(App.instance.SE2);
			momo.SetActive(false);
			yield break;
		}
	}

	public void OnClickdango2() {
		Novel(Clickdango2());
	}
	/// <summary>
	/// This pick-up is hidden first and then yields two items in turn, a dumpling followed by a
	/// peach.
	/// </summary>
	private System.Collections.IEnumerator Clickdango2() {
		kibidango2.SetActive(false);
		yield return GetItem(kibidangoDef);
		yield return GetItem(momoDef);
	}

	//-------------------baba3人集めたら会話-------------------
	public void OnClickbaba() {
		Novel(Clickbaba());
	}
	private System.Collections.IEnumerator Clickbaba() {
		yield return Msg("きびだんごが三つ集まったら渡しなさい", tanteiKao, NewNovelScreenMgr.FaceType.Left);
	}

	//-------------------おじいさん仕掛け-------------------
	public void OnClickzizi() {
		Novel(Clickzizi());
	}
	private System.Collections.IEnumerator Clickzizi() {
		yield return Msg("儂は桃が大好きでなー", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
	}
	public void OnDropzizi() {
		Novel(Dropzizi());
	}
	/// <summary>
	/// The knife is checked before the peach: if UseItem returns true for the knife, the bad ending
	/// plays and the peach is never tried.
	/// </summary>
	private System.Collections.IEnumerator Dropzizi() {
		bool houtyouUsed = stageScreenMgr.UseItem(houtyouDef.itemName, false);
		if (houtyouUsed) {//包丁を渡した時
			yield return Msg("うわぁ、何する気じゃ桃太郎", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg("桃太郎がぐれたわ･･･", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg("桃太郎はきび団子探しのストレスでぐれましたとさ。", null, NewNovelScreenMgr.FaceType.None);
			yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_TUYOI);
			yield break;
		} else {
			// Trading the peach is the third dumpling source in this class, besides the broken pot
			// and the second dumpling pick-up.
			bool momoUsed = stageScreenMgr.UseItem(momoDef.itemName, true);
			if (momoUsed) {//桃を渡したら
				yield return Msg("ありがとう！うまそうな桃じゃな。代わりにきびだんごをやろう", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
				yield return GetItem(kibidangoDef);
				yield break;
			}
		}
	}
	//-------------------ばば仕掛け-------------------
	public void OnDropbaba() {
		Novel(Dropbaba());
	}
	/// <summary>
	/// A coin takes priority and leads straight to an ending; only when the coin check fails is a
	/// dumpling tried.
	/// </summary>
	private System.Collections.IEnumerator Dropbaba() {
		bool coin = stageScreenMgr.UseItem(coinDef.itemName);
		if (coin) {//ばばにお金を渡すと怒る
			App.instance.PlaySE(App.instance.SE1);
			// The one-second pause lets SE1 play before the first message appears.
			yield return new WaitForSeconds(1);
			yield return Msg("何するの！おばあさんの濡れスケ姿見ようとか桃太郎はレベルの高い変態だね！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg("桃太郎はその後村で熟女好きの変態として有名になりましたとさ。", null, NewNovelScreenMgr.FaceType.None);
			yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_POISON);
			yield break;
		} else {
			bool dango = stageScreenMgr.UseItem(kibidangoDef.itemName, true);
			if (dango) {//きびだんごを渡す
				dangoflg++;
				// Compared with exactly 3, so the first two drops only count up (1, 2) and the
				// third plays the closing talk and clears; a fourth would reach 4 and do nothing.
				if (dangoflg == 3) {
					yield return Msg("あら、全部見つけられたみたいだね。しょうがない、旅に出るのを認めてあげましょう", tanteiKao, NewNovelScreenMgr.FaceType.Left);
					yield return Msg("きび団子作り直してくれないかな･･･", hannninKao, NewNovelScreenMgr.FaceType.Right);
					yield return Msg("しょうがないねぇ", tanteiKao, NewNovelScreenMgr.FaceType.Left);

					stageScreenMgr.StageClear();
				}
				yield break;
			}
		}
	}
	/// <summary>
	/// The flag boughtDokukesi is passed as UseItem's second argument, and it also picks which
	/// branch runs after a successful coin drop.
	/// </summary>
	private System.Collections.IEnumerator DropShimi() {
		bool consume = boughtDokukesi;
		bool coin = stageScreenMgr.UseItem(coinDef.itemName, consume);
		if (coin == false) {
			yield break;
		}
		if (!boughtDokukesi) {//一回目
			yield return Msg("こころあたりはありますか？　最近こういったシミが残るようなことをしたことは？", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg("まったくありません。昨日までなかったのに", higaishaKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg("なるほど、つまりこれは犯人が残したダイイングメッセージというわけか", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg("先生、ダイイングメッセージは被害者が死の間際残すものなので、それは意味が間違ってます", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg("そ、そんなことぐらい知ってるんだからねっ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			// The flag is set only after the dialogue finishes, so the suspects appear after the
			// last line rather than during the talk.
			shimimiseta = true;
			ShimiCheck();
		} else {//2回目以降
			shimimiseta = true;
		}
	}
	/// <summary>
	/// Shows the three suspects only when shimimiseta is already true.
	/// </summary>
	private void ShimiCheck() {
		if (shimimiseta) {
			hannnin.SetActive(true);
			ika.SetActive(true);
			panthu.SetActive(true);
		}
	}
	public void OnDropShimi() {
		Novel(DropShimi());
	}
	//したっぱスライムず
	private System.Collections.IEnumerator ClickSlime(GameObject slime) {
		var image = slime.GetComponent<Image>();
		image.sprite = attackedSlimeSprite;
		App.instance.PlaySE(App.instance.kendeKiruSE);
		var slash = slime.transform.Find("Slash").GetComponent<Image>();
		slash.gameObject.SetActive(true);
		yield return Anim(slash, slashes, 0.02f);
		slash.gameObject.SetActive(false);
		var seq = DOTween.Sequence();
		seq.Append(image.DOFade(0, 0.5f));
		yield return Seq(seq);
		slime.SetActive(false);
	}
	public void OnClickSlime(GameObject slime) {
		Novel(ClickSlime(slime));
	}
	//たまたま置いてあるコイン
	private System.Collections.IEnumerator ClickCoin(GameObject coin) {
		// Hidden before the item panel opens, so the same coin cannot be tapped a second time
		// while the panel is showing.
		coin.gameObject.SetActive(false);
		yield return GetItem(coinDef);
		// dragSetumei makes the drag-and-drop hint appear once per enable, on whichever coin is
		// picked up first.
		if (!dragSetumei) {
			yield return Msg("アイテムはドラッグ・アンド・ドロップで使うことができるぞ。", zyosyuKao);
			dragSetumei = true;
		}
	}
	public void OnClickCoin(GameObject coin) {
		Novel(ClickCoin(coin));
	}

	//魔王スライム
	private System.Collections.IEnumerator ClickMaouSlime() {
		yield return Msg("俺がただのスライムだと思ったか？", slime2Kao, NewNovelScreenMgr.FaceType.Right);
		yield return new WaitForSeconds(0.2f);
		// Grows the boss to scale one over 0.5 seconds; OnEnable later restores the scale it
		// recorded.
		yield return Seq(DOTween.Sequence().Append(maouSlime.DOScale(Vector3.one, 0.5f)));
		App.instance.PlaySE(App.instance.naguruSE);
		// The shake of the whole stage (1 second, strength 30, vibrato 10) is not awaited, so it
		// runs alongside the next message.
		GetComponent<RectTransform>().DOShakePosition(1, 30, 10).Play();
		yield return Msg("馬鹿め、俺のレベルは魔王を超えている！", slime2Kao, NewNovelScreenMgr.FaceType.Right);
		yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_TUYOI);
	}
	public void OnClickMaouSlime() {
		Novel(ClickMaouSlime());
	}

	//武器屋
	public Image marchantCoin;
	public Image sword;
	int consumedCoin;
	bool showedSword;

	private System.Collections.IEnumerator ClickMarchant() {
		// Once the sword has been handed over, taps on the merchant do nothing.
		if (showedSword) {
			yield break;
		}
		yield return Msg("お金持ってきたら聖剣売ってやるぜ。", bukiyaKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("何？勇者として魔王を倒すのに必要だって？", bukiyaKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg("そんなの知るかよ。かね持ってこい、かねぇ！", bukiyaKao, NewNovelScreenMgr.FaceType.Left);
	}
	public void OnClickMarchant() {
		Novel(ClickMarchant());
	}
	/// <summary>
	/// A coin check that returns false does nothing; otherwise the coin count rises and the coin
	/// image is shown fully opaque, then fades out after 0.25 seconds over 0.75 seconds, and a
	/// final callback turns the top-level filter off.
	/// </summary>
	private System.Collections.IEnumerator DropAtMarchant() {
		bool used = stageScreenMgr.UseItem(coinDef.itemName);
		if (!used) {
			yield break;
		}
		++consumedCoin;
		Globals.SetAlpha(marchantCoin, 1f);
		var seq = DOTween.Sequence();
		seq.AppendInterval(0.25f);
		seq.Append(marchantCoin.DOFade(0.0f, 0.75f));
		seq.AppendCallback(() => stageScreenMgr.SetEnabledTopLevelFilter(false));

		// Only the first coin (consumedCoin going from 0 to 1) sets showedSword, plays the sale
		// line and fades the sword in over 1 second; the second and later coins (2, 3, ...) only
		// play the coin fade.
		if (consumedCoin == 1) {
			showedSword = true;
			yield return Seq(seq);
			yield return Msg("へへ、それでいいんだよ、ほれこの剣くれてやるよ。", bukiyaKao);
			//売り物が勇者の剣になる
			seq = DOTween.Sequence();
			seq.AppendCallback(() => sword.gameObject.SetActive(true));
			seq.Append(sword.DOFade(1.0f, 1.0f));
			yield return Seq(seq);
		} else {
			yield return Seq(seq);
		}
	}
	public void OnDropAtMarchant() {
		Novel(DropAtMarchant());
	}
	
    //-------------------こうばん会話始まり-------------------
	private System.Collections.IEnumerator HanninToujou() {
        yield return Msg("こいつらが容疑者か。全員見事に怪しい・・・", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("全員何か余罪がありそうな雰囲気ですね", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("しかし、真犯人は一人！さぁ、犯人に証拠をつきつけるぞ！", tanteiKao, NewNovelScreenMgr.FaceType.Right);
    }
    //-------------------こうばん個別-------------------
    //イカ
    private System.Collections.IEnumerator Clickika() {//１回目
        yield return Msg("なにイカ？",  ikaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("この顔・・・イカスミが出てきそうだ。現場の黒いシミはこいつがのこしたものでは？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("違うイカ！イカスミなんか出ないイカ！", ikaKao, NewNovelScreenMgr.FaceType.Left);
        // Set only after the last line, so Dropika does nothing until this whole dialogue has been
        // seen in the current run.
        ikaflg = true;
    }
    public void OnClickika() {
        Novel(Clickika());
    }
    //犯人
    private System.Collections.IEnumerator Clickhannin() {//１回目
        yield return Msg("なんですかいきなり・・・人を連れてきて。私のどこが怪しいっていうんだ！いい迷惑だ！！", hannninKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("しかしね、あなたはどうみても怪しい、なぜそんなに全身真っ黒なんですか？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("生まれつきそういう体質なんだよ！たっく、こんなところにいられるか！俺は自分の家に帰る！！", hannninKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("今逃げればお前を犯人とみなす", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("ちくしょう！！なんでおれがこんな目に！全身黒いだけなのに！！", hannninKao, NewNovelScreenMgr.FaceType.Left);
        // Unlocks Drophannin once this dialogue has played in full.
        hanninflg = true;
    }
    public void OnClickhannin() {
        Novel(Clickhannin());
    }
    //パンツ
    private System.Collections.IEnumerator Clickpanthu() {//１回目
        yield return Msg("困ったな。いったい何の根拠があって、俺を下着泥棒だなんて･･･", panthuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("ふむ、君頭にかぶってるパンツはなんだね？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("え！？何のことですか？", panthuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("今かぶってるじゃないか", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("これは被害者女性の報告にあったパンツと一致してます！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("はわわ", panthuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("これはこいつが犯人ですね！馬鹿なやつだ！盗んだパンツをかぶってくるなんて！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("まぁ、まてこれは真犯人の罠だ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("え？", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("どんなバカでもさすがに盗んだパンツをかぶってくる犯人はいない。", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("これはおそらく真犯人がこいつに罪をかぶせるためにきづかないうちにかぶらされたんだよ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("なるほど！さすがンナコ探偵！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        // Unlocks Droppanthu once this dialogue has played in full.
        panthuflg = true;
    }
    public void OnClickpanthu() {
        Novel(Clickpanthu());
    }
    //-------------------こうばん会話持ち込み-------------------
    private System.Collections.IEnumerator Dropika() {
        if (ikaflg == false) {
            yield break;
        }
        bool consume = boughtDokukesi;
        bool coin = stageScreenMgr.UseItem(coinDef.itemName, consume);
        if (coin == false) {
            yield break;
        }
        if (!boughtDokukesi) {//一回目
            yield return Msg("お前が犯人だ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("えぇ！？", ikaKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("現場に残っていたのはお前のイカスミに違いない！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("そんな、馬鹿な！違いますイカ！", ikaKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("うるさいぞ！ンナコ探偵が犯人っていったらお前が犯人なんだよ！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ンナコ探偵がいうなら間違いない", tanteiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("こうしてイカは無実の罪で警察へ連行されていきました。", Kaonashi, NewNovelScreenMgr.FaceType.Right);
            yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_TUYOI);
            yield break;
        }
    }
    public void OnDropika() {
        Novel(Dropika());
    }
    /// <summary>
    /// Same gate and coin check as Dropika, ending in the wrong-suspect ending for this suspect.
    /// </summary>
    private System.Collections.IEnumerator Droppanthu() {
        if (panthuflg == false) {
            yield break;
        }
        bool consume = boughtDokukesi;
        var coin = stageScreenMgr.UseItem(coinDef.itemName, consume);
        if (coin == false) {
            yield break;
        }
        if (!boughtDokukesi) {//一回目
            yield return Msg("犯人はお前だ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("えぇ！？そんな・・・", panthuKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("お前はバカだから、パンツをかぶったまま容疑者として連れてこられてしまったんだ！間違いない！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("違います！", panthuKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("うるさいぞ！ンナコ探偵が犯人っていったらお前が犯人なんだよ！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("こうしてパンツをかぶっていた男は無実の罪で警察へ連れて行かれました。", Kaonashi, NewNovelScreenMgr.FaceType.Right);
            yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_TUYOI);
            yield break;
        }
    }
    public void OnDroppanthu() {
        Novel(Droppanthu());
    }
    /// <summary>
    /// Same gate and coin check, but this is the suspect whose accusation ends in StageClear.
    /// </summary>
    private System.Collections.IEnumerator Drophannin() {
        if (hanninflg == false) {
            yield break;
        }
        bool consume = boughtDokukesi;
        var coin = stageScreenMgr.UseItem(coinDef.itemName, consume);
        if (coin == false) {
            yield break;
        }
        if (!boughtDokukesi) {//一回目
            yield return Msg("お前が犯人だ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんだって！？なんの証拠があって･･･", hannninKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("それは現場にのこっていた、この黒いシミが表している！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("そ、それがなんだっていうんだ", hannninKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("お前の全身真っ黒な体･･･体に黒い塗料を塗っているな、だから一部はがれてきているんだ。", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("お前は夜に紛れてパンツを盗むために、全身に黒い塗料を塗ってカムフラージュしたに違いない！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("な、なぜそれが･･･", hannninKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("わからないとでも思ったか！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("くっ･･･あの漫画で犯人はいつも黒かったから･･･絶対ばれないと思ったのに･･･", hannninKao, NewNovelScreenMgr.FaceType.Right);
            stageScreenMgr.StageClear();
        }
    }
    public void OnDrophannin() {
        Novel(Drophannin());
    }
    //-------------------こうばんここまで-------------------

	public override void OnView(int index) {
		if (!shimimiseta) {
			return;
		}
		if (flgview == 0) {
			Novel(HanninToujou());
			flgview = 1;
		}
	}
}
