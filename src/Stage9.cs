/*
 * Runs one stage as a sequence of scripted dialogues and item uses that clear three guard figures
 * before the stage ends. OnStart resets the per-stage flags, hides the background object, queues
 * the item grant through Novel and shows the three guards. Each guard's drop handler consumes one
 * specific item; when the item is accepted the guard is hidden and its flag is set to 1. Update
 * polls the three flags every frame and, once all are set, starts the closing dialogue exactly
 * once, which ends by reporting the stage as cleared.
 */
using UnityEngine;
using System.Collections;

public class Stage9 : Stage {
    
    /// <summary>
    /// The four item definitions are matched by itemName in the drop handlers: the dog, pheasant
    /// and monkey items clear the red, green and blue guards in turn.
    /// </summary>
    public ItemDef kibidangoDef;
    public ItemDef inuDef;
    public ItemDef kiziDef;
    public ItemDef saruDef;

    public Sprite momotarouKao;
    public Sprite oniKao;
    public Sprite inuKao;
    public Sprite akaKao;
    public Sprite aoKao;
    public Sprite midoriKao;
    public Sprite saruKao;
    public Sprite kiziKao;

    public GameObject akaoni;
    public GameObject aooni;
    public GameObject midorioni;

    public GameObject haikei;

    /// <summary>
    /// Set to 1 the first time OnView runs, so the guard-watching dialogue plays only once per
    /// stage start.
    /// </summary>
    public int flgview;
    /// <summary>
    /// The three guard flags start at 0 and each becomes 1 only after its drop dialogue has
    /// finished; Update needs all three at 1.
    /// </summary>
    public int akaview;
    public int aoview;
    public int midoriview;

    /// <summary>
    /// Latch that keeps Update from starting Last again on every later frame once all guards are
    /// cleared.
    /// </summary>
    public int lastflg;


    // Use this for initialization
    public override void OnStart () {

        // Kept hidden until Clickinu has granted the three animal items.
        haikei.SetActive(false);

        flgview = 0;

        akaview = 0;

        aoview = 0;
                                        
        midoriview = 0;

        lastflg = 0;

        // The guards are activated only after the item-grant dialogue has been handed to Novel.
        Novel(Defo());

        midorioni.SetActive(true);
        akaoni.SetActive(true);
        aooni.SetActive(true);
    }

    IEnumerator Defo() {
        yield return GetItem(kibidangoDef);

    }

    public void OnClickinu() {
        Novel(Clickinu());
    }

    /// <summary>
    /// Ends by granting the three animal items in a fixed order and only then showing the
    /// background object, so the guards can be cleared only after this dialogue has run.
    /// </summary>
    IEnumerator Clickinu() {
        yield return Msg("おぉ！桃太郎さん！出られたんですね！助けてください！", inuKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("さっききた鬼が明日は犬猿キジ鍋だっていってたんですよ！！このままじゃ食われちゃいます！！", inuKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("牢屋か･･･鍵が･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);

        yield return Msg("かぎだったら私がもってるよ", oniKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("ありがとう！！", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return GetItem(inuDef);
        yield return GetItem(kiziDef);
        yield return GetItem(saruDef);
        haikei.SetActive(true);
    }

  
    /// <summary>
    /// The index argument is ignored; only the first call after OnStart triggers the dialogue.
    /// </summary>
    public override void OnView(int index) {
        if (flgview == 0) {
            Novel(OniToujou());
            flgview = 1;
        }
    }
  
  
  
    IEnumerator OniToujou() {
        yield return Msg("鬼が見張ってる、どうしようか･･･", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("島に来るときの門番もめちゃくちゃ強かったし･･･まともにやって勝てるとは思えない。", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("何かあいつらに弱点でもあればいいんだが･･･", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("じゃあ、私が代わりに何か弱点ないか聞いてきてあげる", oniKao, NewNovelScreenMgr.FaceType.Left);

       
    }

    public void OnClickaka() {
        Novel(Clickaka());
    }

    IEnumerator Clickaka() {
        yield return Msg("弱点？俺、犬アレルギーなんだよね。昔犬にかまれたのがトラウマで･･･", akaKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("え、それアレルギーじゃないって？", akaKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnDropaka() {
        Novel(Dropaka());
    }

    /// <summary>
    /// UseItem is called with the item name and false; its return value alone decides whether the
    /// guard is cleared, so a failed use leaves the guard visible and akaview at 0.
    /// </summary>
    IEnumerator Dropaka() {

        bool inu = stageScreenMgr.UseItem(inuDef.itemName, false);

        if (inu) {
            yield return Msg("ぎゃあーー！！怖いよー！！", akaKao, NewNovelScreenMgr.FaceType.Left);
            akaoni.SetActive(false);
            // Set after the dialogue yields, so Update can start Last only after this line has
            // played.
            akaview = 1;
        }
    }

    public void OnClickao() {
        Novel(Clickao());
    }

    IEnumerator Clickao() {
        yield return Msg("俺は猿が嫌いなんだよな。鼻がむずむずして･･･涙も出るし", aoKao, NewNovelScreenMgr.FaceType.Left);
    }

    public void OnDropao() {
        Novel(Dropao());
    }

    IEnumerator Dropao() {
        // Same pattern as Dropaka, with the monkey item and the blue guard.
        bool saru = stageScreenMgr.UseItem(saruDef.itemName, false);
        if (saru) {
            yield return Msg("ウキー", saruKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ぎゃあぁーー！！猿だぁ！！", aoKao, NewNovelScreenMgr.FaceType.Left);
            aooni.SetActive(false);
            aoview = 1;
        }
    }


    public void OnClickmidori() {
        Novel(Clickmidori());
    }

    IEnumerator Clickmidori() {
        yield return Msg("俺は鳥が苦手･･･くちばしが怖い", midoriKao, NewNovelScreenMgr.FaceType.Left);
    }

    public void OnDropmidori() {
        Novel(Dropmidori());
    }

    IEnumerator Dropmidori() {
        // Same pattern as Dropaka, with the pheasant item and the green guard.
        bool kizi = stageScreenMgr.UseItem(kiziDef.itemName, false);
        if (kizi) {
            yield return Msg("クケー！", kiziKao, NewNovelScreenMgr.FaceType.Left);
            midorioni.SetActive(false);
            midoriview = 1;
        }
    }

    /// <summary>
    /// Polled every frame; with the flags 1, 1, 1 and lastflg 0, Last starts on that frame and
    /// lastflg becomes 1 first, so no later frame repeats it.
    /// </summary>
    void Update() {
        if (akaview == 1 && midoriview == 1 && aoview == 1 && lastflg == 0) {
            lastflg = 1;
            Novel(Last());
        }
    }

    IEnumerator Last() {
        yield return Msg("これで見張りの鬼を全員倒した･･･", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("これで出られるね！", oniKao, NewNovelScreenMgr.FaceType.Right);

        yield return Msg("あぁ！！ありがとう！！", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("しかし･･･これだけ、頑張ってくれるとはきび団子がほれ薬のような効果があるのは、確かなようだけど、", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("いつまで続くんだろう？", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        yield return Msg("ずっとだと、この子も可哀想だし、かといって途中で効果がきれるとやばいような･･･", momotarouKao, NewNovelScreenMgr.FaceType.Left);

        // A null face with FaceType.None shows narration lines without a speaker portrait.
        yield return Msg("鬼の牢屋からなんとか脱出した桃太郎だったが、そんな不安もかかえていた。", null, NewNovelScreenMgr.FaceType.None);

        yield return Msg("桃太郎は見事鬼ヶ島から財宝を盗んで、脱出することができるのか！？", null, NewNovelScreenMgr.FaceType.None);

        // Called only after every closing line has been shown, since each Msg is awaited.
        stageScreenMgr.StageClear();
    }
}
