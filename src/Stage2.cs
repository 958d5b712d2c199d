/*
 * Runs one stage of a click-and-drop story: each public OnClick or OnDrop handler hands a
 * coroutine to Novel, and those coroutines show message lines, offer choices, grant items and set
 * integer story flags. Update polls the flags every frame, revealing three characters once both
 * clues are collected and, after all three have been talked to, playing a follow-up line and
 * setting kaiwaflg, which unlocks their item-drop reactions. Two drop paths end the stage through
 * stageScreenMgr.StageClear. A slime branch tracks painted slimes by instance ID so a click kills
 * a painted one and sends an unpainted one to the poison ending. OnStart resets the story flags
 * and OnEnable resets the slime, girl and sword state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;



public class Stage2 : Stage
{
	public ItemDef paintDef, gedokuDef, Purin, Tegami,kibidangoDef,kainushiDef,oyatuDef;
	public Sprite attackedSlimeSprite, gedokuSlimeSprite;
	public Sprite normalSlimeSprite;
	public GameObject tegami,netyan,haha,tantei;
	public Button gomibako;
	bool gotPaint, boughtDokukesi;

	/// <summary>
	/// slimeNum is counted in OnEnable from children named PoisonSlime, and beatenSlimeNum rises by
	/// one in each KillSlime call.
	/// </summary>
	int beatenSlimeNum, slimeNum;
	/// <summary>
	/// Keyed by the slime's GameObject instance ID and set to true once paint is dropped on it;
	/// emptied in every OnEnable.
	/// </summary>
	Dictionary<int, bool> slimePainteds = new Dictionary<int, bool>();


	public Sprite dokuSlimeKao,bokuKao,netyanKao,hahaKao,tanteiKao;
	public Sprite[] slashes, heals;


	/// <summary>
	/// Each flag holds 0 or 1; only OnStart puts the whole set back to 0.
	/// </summary>
	int kainushiflg,prinflg, tegamiflg, netyanflg, hahaflg, tanteiflg, kaiwaflg;

	public override void OnStart()
	{
		// Story flags go back to 0 and their reveals are undone on each start; the slime state is
		// reset separately in OnEnable.
		prinflg = 0;
		tegamiflg = 0;
		netyanflg = 0;
		hahaflg = 0;
		tanteiflg = 0;
		kaiwaflg = 0;
		kainushiflg = 0;
		netyan.SetActive(false);
		haha.SetActive(false);
		tantei.SetActive(false);
		gomibako.enabled = true;
		// Defo grants the kibidango item as soon as the stage starts.
		Novel(Defo());
	}

	IEnumerator Defo()
	{
		yield return GetItem(kibidangoDef);
		
	}

	void OnEnable()
	{
		slimeNum = 0;
		// Only the direct children of the first child are scanned. Each one is reactivated and has
		// its alpha set back to 1, except an image named TapArea, whose alpha is left as it is.
		// With three PoisonSlime children, slimeNum ends at 3 and all three get the normal sprite
		// back.
		var root = transform.GetChild(0);
		for (var i = 0; i < root.childCount; i++) {
			var child = root.GetChild(i);
			child.gameObject.SetActive(true);
			var image = child.GetComponent<Image>();
			if(image != null && image.name != "TapArea") {
				Globals.SetAlpha(image, 1);
			}
			if(child.name == "PoisonSlime") {
				slimeNum++;
				child.GetComponent<Image>().sprite = normalSlimeSprite;
			}
		}

		girl.sprite = poisoneGirlSprite;

		seiken.gameObject.SetActive(false);
		Globals.SetAlpha(seiken.GetComponent<Image>(), 0);

		gotPaint = false;
		slimePainteds.Clear();
		beatenSlimeNum = 0;
		healedGirl = false;
		showedSword = false;
	}

	public void Update()
	{
		// Runs every frame, so the three characters are set active again on every frame while both
		// clue flags stay 1.
		if (prinflg == 1 && tegamiflg == 1) {
			netyan.SetActive(true);
			haha.SetActive(true);
			tantei.SetActive(true);
		}

		// The three flags are cleared before Novel is called so the follow-up starts once instead
		// of on every frame; talking to all three again would trigger it again.
		if (netyanflg == 1 && hahaflg == 1 && tanteiflg == 1) {
			netyanflg = 0;
			hahaflg = 0;
			tanteiflg = 0;
			kaiwaflg = 1;
			Novel(Onkaiwago());
		}
	}

	public void OnClickinu() {
		Novel(Clickinu());
	}

	IEnumerator Clickinu()
	{
		yield return Msg("桃太郎さん、桃太郎さん、お腰につけたきびだんご一つ私にくださいな", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("きび団子を犬にあげるか･･･どうしよう？", hahaKao, NewNovelScreenMgr.FaceType.Right);

		// There is a single choice, so case 0 is the only branch.
		yield return Options(new string[] { "あげる" });
		HideMsgPanel();

		switch (selectedOptionIndex)
		{
			case 0:
				yield return Msg("ありがとうございます。あれ？なんか味が好みじゃないなー。", bokuKao, NewNovelScreenMgr.FaceType.Left);
				yield return Msg("これじゃ、鬼退治は無理だなーもうちょっといいものくれないと･･･", bokuKao, NewNovelScreenMgr.FaceType.Left);
				yield return Msg("ちっ、何かいぬが好きそうなものでも探すか・・・", hahaKao, NewNovelScreenMgr.FaceType.Right);
				break;
			
		}


	}

	public void OnClickkainushi()
	{
		Novel(Clickkainushi());
	}

	IEnumerator Clickkainushi()
	{
		yield return Msg("うちの犬がいなくなってしまって･･･あなた知りませんか？", tanteiKao, NewNovelScreenMgr.FaceType.Right);

		yield return Options(new string[] { "知ってる", "知らない" });
		HideMsgPanel();

		switch (selectedOptionIndex)
		{
			case 0:
				yield return Msg("おぉ！その犬のところまで連れて行ってくれませんか", tanteiKao, NewNovelScreenMgr.FaceType.Right);
				// kainushiflg keeps repeated "know" answers from granting kainushiDef again;
				// choice 1 ends the talk with nothing changed.
				if (kainushiflg == 0) {
					yield return GetItem(kainushiDef);
					kainushiflg = 1;
				}
				break;
			case 1:
				break;
			
		}
	}

	public void OnDropinu()
	{
		Novel(Dropinu());
	}

	IEnumerator Dropinu()
	{
		// Items are tried in a fixed order: kibidango, then kainushi, then oyatu. The first one
		// UseItem reports as used picks the reaction and ends the coroutine; if none is used,
		// nothing is shown.
		var kibi = stageScreenMgr.UseItem(kibidangoDef.itemName,false);

		if(kibi) {
			yield return Msg("いらないって言ってるでしょうが！", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield break;
		}
		var kainushi = stageScreenMgr.UseItem(kainushiDef.itemName, true);

		if(kainushi) {
			yield return Msg("誰だ、てめー", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg("あぁー、これはうちの犬とは違いますね･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg("でもありがとうございました。御礼に犬のおやつを差し上げます", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return GetItem(oyatuDef);
			yield break;
		}

		var oyatu = stageScreenMgr.UseItem(oyatuDef.itemName, false);

		if(oyatu) {
			yield return Msg("これは、美味しそう！！仕方ない。仲間になってあげましょう！", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg("こうして犬が桃太郎の仲間になりました、次はいったいどんな出会いが待っているのでしょう");
			// This branch is one of the two that clear the stage.
			stageScreenMgr.StageClear();
			yield break;
		}
	}

	IEnumerator Onkaiwago()
	{
		yield return Msg("全然誰が犯人だか、わからないよ･･･ここは手に入れたアイテムを渡して反応を見てみようか", bokuKao, NewNovelScreenMgr.FaceType.Left);
	}

	public void OnClickGomibako() {
		Novel(ClickGomibako());
	}

	IEnumerator ClickGomibako()
	{
		yield return Msg("プリンの容器が捨ててある。誰かが食べたみたいだ･･･見た感じまだ新しいぞ？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return GetItem(Purin);
		// Disabling the Button component stops later clicks from granting the container again;
		// prinflg is set only after the item grant finishes.
		gomibako.enabled = false;
		prinflg = 1;
	}

	public void OnClickTegami()
	{
		Novel(ClickTegami());
	}

	IEnumerator ClickTegami()
	{
		yield return Msg("コナンへ、プリン食べてね、母より･･･、これはお母さんが僕に残したメッセージだ。", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("これはプリンが僕のものであるという証拠になるぞ", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return GetItem(Tegami);
		// The letter object is hidden once taken, so it cannot be clicked a second time.
		tegami.SetActive(false);
		tegamiflg = 1;
	}

	public void OnClicknetyan()
	{
		Novel(Clicknetyan());
	}

	IEnumerator Clicknetyan()
	{
		yield return Msg("姉ちゃん、僕のプリン食べた？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("は？何、証拠もないのに疑ってんのよ。疑うなら証拠を見せなさいよ、証拠を", netyanKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg("･･･あやしい反応", bokuKao, NewNovelScreenMgr.FaceType.Left);

		netyanflg = 1;
	}

	public void OnClickhaha()
	{
		Novel(Clickhaha());
	}

	IEnumerator Clickhaha()
	{
		yield return Msg("お母さん、僕のプリンがなくなってるよ", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("あらあら、それは困ったわね。明日また買ってきてあげるから、我慢してね", hahaKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg("いやだ！犯人を捕まえて警察につきだしてやる！", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("あらあら、それは困ったわね", hahaKao, NewNovelScreenMgr.FaceType.Right);
		hahaflg = 1;
	}

	public void OnClicktantei()
	{
		Novel(Clicktantei());
	}

	IEnumerator Clicktantei()
	{
		yield return Msg("お困りかな？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg("だ、誰ですかあなた･･･", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("事件の臭いがして、おもわずかけつけてしまったのさ。それが探偵というものだな", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg("や、やばい人だ･･･どうしよう？", bokuKao, NewNovelScreenMgr.FaceType.Left);

		yield return Options(new string[] { "警察に電話する", "しない"});
		HideMsgPanel();

		switch (selectedOptionIndex)
		{
			case 0:
				// Choosing to call ends the game with GameOverKeisatu as the closing lines;
				// tanteiflg is never set on this path.
				yield return BlackoutGameOver(stageScreenMgr, Ends.EndType.WAKARERO, GameOverKeisatu());
				break;
			case 1:
				yield return Msg("とくに害はなさそうだし、放置しておこう", bokuKao, NewNovelScreenMgr.FaceType.Left);

				yield return Msg("ちょっとまった。僕からちょっとしたヒントをあげよう。", tanteiKao, NewNovelScreenMgr.FaceType.Right);
				yield return Msg("漫画やアニメでは一番疑わしくない奴が犯人だなんて言うが、実際に犯人はたいてい一番怪しいものだ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
				yield return Msg("じゃあ、あんただな", bokuKao, NewNovelScreenMgr.FaceType.Left);

				yield return Msg("た、探偵は犯人じゃないの！！それはお約束なの！！", tanteiKao, NewNovelScreenMgr.FaceType.Right);
				// Set only when the player declines the call, after the hint dialogue has
				// finished.
				tanteiflg = 1;
				break;


		}
	}


	IEnumerator GameOverKeisatu()
	{
		yield return Msg("もしもし、不審者が家に入ってきてます", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg("すぐ行きます");
		yield return Msg("探偵が警察に連れて行かれた。事情聴取では");
		yield return Msg("「た、探偵だから、ちょっとぐらい不法侵入してもいいと思った」と供述してるようだ");
	}
	public void OnDrophahakami()
	{
		Novel(Drophahakami());
	}

	IEnumerator Drophahakami()
	{
		// All drop reactions on the three characters do nothing until the follow-up dialogue has
		// set kaiwaflg.
		if (kaiwaflg == 0)
			yield break;

		// The letter is tried before the container, and whichever UseItem reports as used decides
		// the line shown.
		var kami = stageScreenMgr.UseItem(Tegami.itemName, false);

		if (kami)
		{
			yield return Msg("あぁ、これね･･･私が書いたのよ", hahaKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}

		var purin = stageScreenMgr.UseItem(Purin.itemName, false);

		if (purin)
		{
			yield return Msg("あらあら、ゴミ箱から拾ってきちゃダメでしょ", hahaKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}
	}

	public void OnDrophahapurin()
	{
		Novel(Drophahapurin());
	}

	IEnumerator Drophahapurin()
	{
		if (kaiwaflg == 0)
			yield break;

		// Whether the container is consumed follows boughtDokukesi; when that is false, the haha
		// character only scolds.
		bool consume = boughtDokukesi;
		var purin = stageScreenMgr.UseItem(Purin.itemName, consume);
		if (!purin)
			yield break;

		if (!boughtDokukesi)
		{
			yield return Msg("あらあら、ゴミ箱から拾ってきちゃダメでしょ", hahaKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}
	}
	public void OnDropnetyankami()
	{
		Novel(Dropnetyankami());
	}

	IEnumerator Dropnetyankami()
	{
		if (kaiwaflg == 0)
			yield break;

		var kami = stageScreenMgr.UseItem(Tegami.itemName, false);

		if (kami)
		{
			yield return Msg("なによこれ･･･だから私じゃないって言ってるでしょうが！！", netyanKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}

		var purin = stageScreenMgr.UseItem(Purin.itemName, false);

		if (purin)
		{
			yield return Msg("わ、ばっちぃ･･･わざわざゴミ箱から拾ってきたの？", netyanKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}
	}

	public void OnDroptanteikami()
	{
		Novel(Droptanteikami());
	}

	IEnumerator Droptanteikami()
	{
		if (kaiwaflg == 0)
			yield break;

		var kami = stageScreenMgr.UseItem(Tegami.itemName, false);

		if (kami)
		{
			yield return Msg("え、も、もしかしてプリンを食べた犯人を捜してるのかい？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg("･･･ちょ、ちょっとそれぐらいのことめくじらたてなくてもいいんじゃないかなと思うよ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}

		var purin = stageScreenMgr.UseItem(Purin.itemName, false);

		// Dropping the container on this character is the second path that clears the stage.
		if (purin)
		{
			yield return Msg("･･･そうだ･･･私が犯人だ。私の名前はンナコというのだが･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg("メッセージの名前を逆から読んだらンナコ食べてねって書かれてると思って、", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg("てっきり歓迎のプリンかと思って食べてしまった。", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg("探偵は謝って、プリンは必ず弁償すると誓った。けど普通にお母さんが通報してた警察がきて連れて行かれた。");
			yield return Msg("警察では「探偵を歓迎するトリック的なプリンかなと思って食べた」と供述しているそうだ");
			stageScreenMgr.StageClear();
			yield break;
		}
	}

	IEnumerator ClickPoisonSlime(GameObject slime)
	{
		var id = slime.GetInstanceID();

		// A slime that was painted earlier is killed instead, and the poison effect and ending are
		// skipped.
		if (slimePainteds.ContainsKey(id) && slimePainteds[id]) {
			yield return KillSlime(slime);
			yield break;
		}

		App.instance.PlaySE(App.instance.poisonSE);

		var filterImage = stageScreenMgr.alphaFilter.GetComponent<Image>();
		filterImage.gameObject.SetActive(true);
		// The filter is turned opaque green, then faded to 0.40 alpha over 0.25 s while the stage
		// shakes for 0.5 s (Join runs alongside the first fade), and then faded to 0 over 0.7 s,
		// about 1.2 s in all.
		filterImage.color = new Color32(0, 128, 0, 255);
		var seq = DOTween.Sequence();
		seq.Append(filterImage.DOFade(0.40f, 0.25f));
		seq.Join(GetComponent<RectTransform>().DOShakePosition(0.5f, 20, 10, 90, false, true));
		seq.Append(filterImage.DOFade(0f, 0.7f));
		yield return Seq(seq);

		// The filter is hidden once the sequence has finished, before the warning line and the
		// poison ending.
		filterImage.gameObject.SetActive(false);
		
		yield return Msg("毒があるから直接触れたら毒で死ぬぜ。", dokuSlimeKao, NewNovelScreenMgr.FaceType.Right);
		yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_POISON);
	}

	public void OnClickPoisonSlime(GameObject slime)
	{
		Novel(ClickPoisonSlime(slime));
	}

	IEnumerator KillSlime(GameObject slime)
	{
		// The counter rises before the effects play. With slimeNum 3, the line below plays on the
		// third kill, and the slash animation still follows.
		beatenSlimeNum++;
		if(beatenSlimeNum == slimeNum) {
			yield return Msg("毒を扱う者として毒消し草を持つのは当然だぜ・・・", bokuKao, NewNovelScreenMgr.FaceType.Right);
		}

		App.instance.PlaySE(App.instance.kendeKiruSE);

		var image = slime.GetComponent<Image>();
		image.sprite = attackedSlimeSprite;
		var slash = slime.transform.Find("Slash").GetComponent<Image>();
		slash.gameObject.SetActive(true);
		yield return Anim(slash, slashes, 0.02f);
		slash.gameObject.SetActive(false);

		var killSlimeSeq = DOTween.Sequence();
		killSlimeSeq.Append(image.DOFade(0, 0.5f));
		// The slime is deactivated only after its fade finishes; OnEnable reactivates it later.
		killSlimeSeq.AppendCallback(() => {
			slime.SetActive(false);
		});
		yield return Seq(killSlimeSeq);
	}

	IEnumerator ClickGedoku()
	{
		yield return GetItem(gedokuDef);
	}

	public void OnClickGedoku()
	{
		Novel(ClickGedoku());
	}

	public void OnDropPaintAtPoisonSlime(Image slime)
	{
		// The paint item is checked first. If UseItem reports false, nothing happens, and an
		// already painted slime returns without a sound.
		var used = stageScreenMgr.UseItem(paintDef.itemName, false);
		if (!used)
			return;

		var id = slime.gameObject.GetInstanceID();
		if (slimePainteds.ContainsKey(id) && slimePainteds[id])
				return;

		App.instance.PlaySE(App.instance.penkiSE);
		slime.sprite = gedokuSlimeSprite;
		// Marks this slime so ClickPoisonSlime routes its next click to KillSlime.
		slimePainteds[id] = true;
	}

	public Image seiken;
	public Image girl;
	public Sprite normalGirlSprite, poisoneGirlSprite;
	/// <summary>
	/// Both flags are reset in OnEnable, and DropAtGirl sets healedGirl after the heal animation.
	/// </summary>
	bool healedGirl, showedSword;
	public void OnDropAtGirl()
	{
		Novel(DropAtGirl());
	}

	IEnumerator DropAtGirl()
	{
		// If UseItem does not report the gedoku item as used, the coroutine ends with no sound and
		// no sprite change.
		var used = stageScreenMgr.UseItem(gedokuDef.itemName, true);
		if (!used)
			yield break;

		App.instance.PlaySE(App.instance.kaifukuSE);
		girl.sprite = normalGirlSprite;
		var heal = girl.transform.Find("Heal").GetComponent<Image>();
		heal.gameObject.SetActive(true);
		yield return Anim(heal, heals, 0.03f);
		heal.gameObject.SetActive(false);

		healedGirl = true;
	}
}
