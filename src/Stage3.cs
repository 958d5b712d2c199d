/*
 * Runs a clickable adventure stage in which each public handler starts a dialogue coroutine
 * through Novel, and the player drags items onto characters to move the story along. OnStart
 * grants the kibidango and shows four scene objects, while OnEnable resets the two flags that keep
 * the ago and kaki items from being handed out twice. Two routes clear the stage: dropping the ago
 * item on the ago character, or giving the kaki to the saru and answering the first option.
 * Dropping the kibidango on the saru leads to an ending instead, and dropping the kaki on the kani
 * hides the four objects.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ステージ3
/// </summary>
public class Stage3 : Stage {

    /// <summary>
    /// Items granted and consumed by the coroutines below; each one's itemName is the key passed to
    /// stageScreenMgr.UseItem.
    /// </summary>
    public ItemDef agoDef;
    public ItemDef kibidangoDef;
    public ItemDef kakiDef;

    /// <summary>
    /// Scene objects that OnStart shows and Dropkani hides as a group, so their visibility always
    /// changes together.
    /// </summary>
    public GameObject Kani;
    public GameObject Usu;
    public GameObject Kuso;
    public GameObject Hathi;

    public Sprite tanteiKao;
    public Sprite zyosyuKao;
    public Sprite samuraiKao;
    public Sprite agoKao;
    public Sprite ninzyaKao;
    public Sprite inuKao;
    public Sprite usuKao;

    /// <summary>
    /// Once-per-enable guards. Each stays 0 until its item has been granted, so repeat clicks
    /// replay the dialogue without granting the item again; OnEnable puts both back to 0.
    /// </summary>
    public int agoflg;
    public int kaniflg;

    /// <summary>
    /// Re-activates the four objects because Dropkani may have hidden them in an earlier run; in
    /// this class, only this method shows them again.
    /// </summary>
    public override void OnStart() {
        Novel(Defo());

        Kani.SetActive(true);
        Hathi.SetActive(true);
        Kuso.SetActive(true);
        Usu.SetActive(true);
    }

    /// <summary>
    /// Clears the grant guards whenever the stage is enabled, so a replayed stage can grant the ago
    /// and kaki items again.
    /// </summary>
    private void OnEnable(){
        agoflg = 0;
        kaniflg = 0;
    }

    IEnumerator Defo() 
    {
        yield return GetItem(kibidangoDef);
    }

    /// <summary>
    /// Each public OnClick/OnDrop method only wraps its coroutine in Novel, which runs the dialogue
    /// sequence.
    /// </summary>
    public void OnClicksaru() 
    {
        Novel(Clicksaru());
    }

    /// <summary>
    /// Dialogue only. It grants nothing and changes no state.
    /// </summary>
    IEnumerator Clicksaru() 
    {
        yield return Msg("桃太郎さん、お腰につけたバナナ一つ私にくださいな", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("バナナなんて持ってないよ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("サルは馬鹿そうだし、きび団子をバナナだといって渡してもわからないのでは？", inuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("さすがにそれは･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("ああぁん！？なにぶつぶついってやがる。バナナいますぐもってこいやぁ！！", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("まぁ、落ち着けよ。きび団子やるから、鬼退治のお供になってくれ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("え、桃太郎さん、こんなちんぴらみたいな奴を仲間にするんですか？", inuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("え、ダメかな？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("はぁ・・・サルなんてすぐ裏切ると思うので気をつけてくださいね", inuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("裏切りと傲慢、欺瞞の象徴、それがサル。忠義と誠実、信頼の象徴それが犬", inuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("そうなのか", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("そうです", inuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("･･･とりあえず猿を仲間にする方法を探してみよう", tanteiKao, NewNovelScreenMgr.FaceType.Right);
    }

    public void OnDropsaru() 
    {
        Novel(Dropsaru());
    }

    /// <summary>
    /// Tries the kibidango before the kaki. If the kibidango is consumed, the yield break after the
    /// ending stops the kaki branch from also running. If neither item is consumed, the coroutine
    /// ends with no dialogue.
    /// </summary>
    IEnumerator Dropsaru() 
    {
        // きびだんごを渡す
        var dango = stageScreenMgr.UseItem(kibidangoDef.itemName, false);
        if (dango) {
            yield return Msg("なんだよこれ！きびだんごじゃねーか！！ふざけんなよ！！", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("おれはきびと団子が嫌いなんだよ！お前もかにみたいにしてやろうか！", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
            // Plays the sound effect and waits one second before the narration, so the sound is
            // not talked over.
            App.instance.PlaySE(App.instance.SE4);
            yield return new WaitForSeconds(1f);
            yield return Msg("サルは怒って桃太郎に柿をぶつけてきました。", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("その柿のあたりどころが悪かったのか、バタンと倒れた桃太郎。", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("桃太郎さん！！遺産としてきびだんごもらっていいですか！？", inuKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("お、俺は悪くねぇぞ！そいつがバナナもってなかったから！", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("サルは逃げました。しばらくして起きた桃太郎。テンションが下がった桃太郎は諦めて村へ帰りましたとさ。", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("桃太郎は諦めて村へ帰りましたとさ。", null, NewNovelScreenMgr.FaceType.None);
            // Yields on the ending transition with NISE_SEIKEN, so the coroutine waits for it
            // before the yield break.
            yield return stageScreenMgr.GoToEnd(Ends.EndType.NISE_SEIKEN, true);
            yield break;
        }

        // かきを渡す
        var kaki = stageScreenMgr.UseItem(kakiDef.itemName, true);
        if (kaki) {
            yield return Msg("おめぇ･･･それを一体どこで･･･", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("かにからもらった", tanteiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("そうか･･･、蟹から話は聞いたか？", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("うん", tanteiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("わかるよ、そんなひどいこと、この俺がするわけないだろうって、今そう思ってるんだろ？", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("きっと何か深い事情があってのことだと、そう思ってるんだろう？", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
            // Options writes the chosen index into selectedOptionIndex, which the loop below
            // reads.
            yield return Options("はい","いいえ");
            HideMsgPanel();
            // Asks again until the player picks index 0. Index 1 shows a retort and reopens the
            // same two options, so while the value stays 0 or 1, the only way out is the stage
            // clear. For example, the answers 1, 1, 0 give two retorts and then the clear.
            while (selectedOptionIndex == 0 || selectedOptionIndex == 1) {
                if (selectedOptionIndex == 0) {
                    yield return Msg("そうなんだ･･･ぶつけるつもりなんてなかったんだよ、手が滑ったんだ。あぁ･･･何か償いがしたい･･･", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
                    yield return Msg("許さないかもなー、仲間たくさんつれて復讐にきてたよ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
                    yield return Msg("なに！？なんてことだ･･･さっさと逃げないと･･･", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
                    yield return Msg("そうだ、あんたの鬼退治についていって、分け前の鬼の財宝を蟹にすこしくれてやれば、許してくれるだろうか！", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
                    yield return Msg("猿が仲間になった！", null, NewNovelScreenMgr.FaceType.None);
                    // StageClear is called without a yield, and the yield break right after it
                    // ends the coroutine and the loop.
                    stageScreenMgr.StageClear();
                    yield break;
                }
                if(selectedOptionIndex == 1) {
                    yield return Msg("俺がそんなひどいことを平気でするとでも！？", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
                    yield return Options("はい","いいえ");
                }
            }
        } 
    }

    public void OnClickkani() 
    {
        Novel(Clickkani());
    }

    /// <summary>
    /// Grants the kaki needed for the saru route once the player agrees to help.
    /// </summary>
    IEnumerator Clickkani() 
    {
        yield return Msg("サルのやつめ･･･許せない･･･！あいつのせいで母上が･･･！", agoKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("どうしたの？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("柿のみを投げ釣られたせいで僕のお母さんが全治三ヶ月の重傷を負ったんです", agoKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("俺たちはかにの復讐を手伝いにきたんだよ", usuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("かにのお母さんにはいつもお世話になってるからね", samuraiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("みんなありがとう･･･", agoKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("へ、みずくさいこというなよ", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("くさいのはお前だろ", usuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("それをいうなって", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("なるほど･･･", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("あなたも協力してくれませんか？", agoKao, NewNovelScreenMgr.FaceType.Right);
        yield return Options("する","しない");
        HideMsgPanel();
        // Same retry pattern as in Dropsaru: answering 1 repeats the plea and the options until
        // the player answers 0.
        while (selectedOptionIndex == 0 || selectedOptionIndex == 1) {
            if (selectedOptionIndex == 0) {
                yield return Msg("ありがとうございます！", agoKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("これが猿が投げた母上を傷つけた青い柿です。これを猿の顔にぶん投げてやりたい･･･", agoKao, NewNovelScreenMgr.FaceType.Left);
                // kaniflg limits the kaki to one grant per enable. Later agreements replay the
                // lines but skip GetItem.
                if (kaniflg == 0) {
                    yield return GetItem(kakiDef);
                    kaniflg = 1;
                }
                yield break;
            }
            if (selectedOptionIndex == 1) {
                yield return Msg("そこをなんとか･･･", agoKao, NewNovelScreenMgr.FaceType.Left);
                yield return Options("する","しない");
            }
        }
    }

    public void OnDropkani() {
        Novel(Dropkani());
    }

    /// <summary>
    /// Dropping the kaki here uses it up on the kani route. The saru route also needs the kaki, so
    /// this branch hides the kani group and does not clear the stage.
    /// </summary>
    IEnumerator Dropkani() {
        var kaki = stageScreenMgr.UseItem(kakiDef.itemName, false);
        if (kaki) {
            App.instance.PlaySE(App.instance.SE4);
            yield return new WaitForSeconds(1f);
            yield return Msg("ぎゃあぁあああー", agoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("かにが青い柿に潰されそうになっている", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("なんてことをするんだ！", usuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("さてはサルの回し者ね！まわすならまだしもサルにまわされるなんてとんだ外道ね！", samuraiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("くさってやがる！ゲロ以下のにおいがぷんぷんするぜ！糞以下の存在だなてめぇ！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("蟹よ、お前は最低だ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("なんだって！？", agoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("猿にやられて苦しい母親のそばから離れ、自分の復讐心を満たすことに何の意味がある！", tanteiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("そんなことをしてる暇があったら、薬の一つでも、もってかえってやるんだな！！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんだとぉ･･･ふざけ", agoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("なんてことだ！！", usuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("私たちが間違ってたわね！", samuraiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("俺は自分が恥ずかしいよ、たしかに桃太郎のいうとおりだ。糞以下だったのは俺だったみたいだ", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("は？ちょ、まてよ。おまえら･･･", agoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("蟹、はやく帰って、おふくろさんの顔を見に行こう", usuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("心配だわ", samuraiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("いや、母上の看病は弟の蟹に･･･うわー待て、連れて行くなー！！", agoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("蟹たちが去って行った。", null, NewNovelScreenMgr.FaceType.None);
            // Hides all four objects, so the kani and its companions can no longer be clicked or
            // dropped on until OnStart shows them again.
            Kani.SetActive(false);
            Hathi.SetActive(false);
            Kuso.SetActive(false);
            Usu.SetActive(false);
            yield return Msg("危なかった･･･なんとかごまかしたけど･･･なんでこんなことしたんだろう？", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        } 
    }

    public void OnClickhigaisha() 
    {
        Novel(Clickhigaisha());
    }

    /// <summary>
    /// Dialogue only. It gives the player the clue that the weapon is a sharp, pointed object,
    /// which the ago route relies on.
    /// </summary>
    IEnumerator Clickhigaisha() 
    {
        yield return Msg("この胸の傷･･･凶器はとがった刃物状のものようだな", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("被害者の名前は金貸しの遠藤、容疑者は三名です", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("一人はサムライ、もう一人は忍者、もう一人は借金まみれの若者です", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
    }

    public void OnClicksamurai() {
        Novel(Clicksamurai());
    }

    IEnumerator Clicksamurai() 
    {
        yield return Msg("我が剣にきれぬものなし", samuraiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("こいつは普通にあとで銃刀法違反で捕まえておこう", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("ただのコスプレで、もってる刀もプラスチックなので大丈夫です", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
    }

    public void OnClickninsha() {
        Novel(Clickninsha());
    }

    IEnumerator Clickninsha() 
    {
        yield return Msg("にん！にん！にん！にん！", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("にんしかいわねぇなこいつ･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
    }

    public void OnClickago() {
        Novel(Clickago());
    }

    /// <summary>
    /// The ago item, the evidence for the ago route, is granted here, at most once per enable
    /// because of agoflg.
    /// </summary>
    IEnumerator Clickago() 
    {
        yield return Msg("な、なんなんだよ･･･！いきなりこんなところにつれてきて･･･！！", agoKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("やたらとアゴがとがってるなこいつ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("あのあご･･･怪しいですね", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        // agoflg goes to 1 only after GetItem has been yielded, so the grant happens a single time
        // even if the dialogue is clicked repeatedly.
        if (agoflg == 0) {
            yield return GetItem(agoDef);
            agoflg = 1;
        }
    }

    public void OnDropsamurai() {
        Novel(Dropsamurai());
    }

    /// <summary>
    /// A successful UseItem here only shows one line; it does not clear the stage.
    /// </summary>
    IEnumerator Dropsamurai() 
    {
        var ago = stageScreenMgr.UseItem(agoDef.itemName, false);
        if (ago) {
            yield return Msg("これはすごい切れ味だ", samuraiKao, NewNovelScreenMgr.FaceType.Right);
        }

    }

    public void OnDropninzya() {
        Novel(Dropninzya());
    }

    /// <summary>
    /// Same as Dropsamurai: a successful UseItem on the ninja shows one line and nothing more.
    /// </summary>
    IEnumerator Dropninzya() {
        var ago = stageScreenMgr.UseItem(agoDef.itemName, false);
        if (ago) {
            yield return Msg("にん！にん！にん！！", ninzyaKao, NewNovelScreenMgr.FaceType.Right);
        }
    }
    public void OnDropago() {
        Novel(Dropago());
    }

    /// <summary>
    /// The clearing drop: when UseItem succeeds with the ago item, the confession plays and
    /// StageClear is called.
    /// </summary>
    IEnumerator Dropago() {
        var ago = stageScreenMgr.UseItem(agoDef.itemName, false);
        if (ago) {
            yield return Msg("お前が犯人だな", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("いったい･･･どこにそんな証拠が･･･！", agoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("大体被害者は鋭い刃物でひとつきされたんだろ！俺はなんの刃物ももってない･･･！！", agoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("凶器はそのあごだ", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんだって･･･！？", agoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("そのするどいアゴで被害者の胸をひとつきしたお前は金をうばって逃走した。それがこの事件の真相だ", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんてことだ･･･まさかばれるなんて･･･あごが凶器なんて普通の人間なら想像の外･･･完全犯罪を成し遂げたと思ったのに･･･", agoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("借金まみれの若者はその後、壮絶な人生を歩んだらしい", null, NewNovelScreenMgr.FaceType.None);
            stageScreenMgr.StageClear();
        }
    }
}
