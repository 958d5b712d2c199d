/*
 * Stage script in which the player fishes up a book, hands it to urashima and then uses the
 * resulting item on the children. Int flags carry progress between the separate click and drop
 * coroutines. turiflg and ryuukyuuflg make the rod and book grants one-time. kodomoflg records
 * whether the kibidango was fed to the children. Dropurashima reads kodomoflg to choose between
 * urashima1Def, which leads to the SWORD_TATE ending at the children, and urashima2Def, which
 * leads to StageClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage6 : Stage
{
    public ItemDef kibidangoDef;
    public ItemDef turiDef;
    public ItemDef ryuukyuuDef;
    public ItemDef urashima1Def;
    public ItemDef urashima2Def;

    public Sprite kameKao;
    public Sprite momotarouKao;
    public Sprite kodomoKao;
    public Sprite urashimaKao;

    /// <summary>
    /// 0 until the kibidango is successfully dropped on the children, then 1; read by Dropurashima.
    /// </summary>
    public int kodomoflg;
    /// <summary>
    /// 0 until the rod has been granted by Clickurashima, then 1.
    /// </summary>
    public int turiflg;
    /// <summary>
    /// 0 until the book has been granted by Dropumi, then 1.
    /// </summary>
    public int ryuukyuuflg;

    public override void OnStart()
    {
        // All three flags are reset here, so progress does not carry over from an earlier start of
        // the stage.
        kodomoflg = 0;
        turiflg = 0;
        ryuukyuuflg = 0;

        Novel(Defo());
    }

    IEnumerator Defo()
    {
        yield return Msg("船を手に入れたのは良かったけど、鬼ヶ島の場所がわからないんだよなぁ･･･",null, NewNovelScreenMgr.FaceType.None);
        yield return Msg("海に住んでる生き物ならわかるかもしれないけど･･･", null, NewNovelScreenMgr.FaceType.None);
        yield return GetItem(kibidangoDef);
    }

    public void OnClickkame()
    {
        Novel(Clickkame());
    }

    IEnumerator Clickkame()
    {
        yield return Msg("うぅ･･･だ、誰か助けてくれないかなぁ･･･ちらちら、あ、桃臭いやつはNGでお願いします", kameKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("なにこの亀･･･むかつく", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("だろー？この亀むかつくだろ？", kodomoKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("とはいえ、いじめるのはよくないとおもうぞ", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("うるせー桃くさい外野は黙ってろ", kodomoKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("なんてガキと亀だ･･･", momotarouKao, NewNovelScreenMgr.FaceType.Right);
    }

    public void OnClickurashima()
    {
        Novel(Clickurashima());
    }

    IEnumerator Clickurashima()
    {
        yield return Msg("いやー今日はいい天気だね、亀は今日もいじめられてるのか。いやー、いい天気だ。釣り日和だね", urashimaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("助けないのか？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("なんでぼくがあのむかつく亀のために動かなきゃいけないんだい？何の得もないじゃないか", urashimaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("それもそう･･･か？",momotarouKao, NewNovelScreenMgr.FaceType.Right);        
        yield return Msg("そんなことより、僕と一緒に釣りをしようよ", urashimaKao, NewNovelScreenMgr.FaceType.Left);
        // Makes the rod a one-time grant: the first click gives turiDef and sets the flag, and
        // later clicks only replay the dialogue.
        if (turiflg == 0)
        {
            yield return GetItem(turiDef);
            turiflg = 1; 
        }
    }

    public void OnDropumi()
    {
        Novel(Dropumi());
    }

    IEnumerator Dropumi()
    {
        bool turi = stageScreenMgr.UseItem(turiDef.itemName, true);
        if (turi)
        {
            App.instance.PlaySE(App.instance.SE6);
            yield return new WaitForSeconds(1);
            yield return Msg("うぉ、なんか釣れたぞ･･･？なんだろこの本、竜宮伝説？", momotarouKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("桃太郎は、不思議な本「竜宮伝説」を手にいれた", null, NewNovelScreenMgr.FaceType.None);
            // Same once-only pattern for the book: repeated successful drops on the sea still show
            // the catch dialogue but grant ryuukyuuDef only once.
            if (ryuukyuuflg == 0)
            {
                yield return GetItem(ryuukyuuDef);
                ryuukyuuflg = 1; 
            }

        }
    }

    public void OnDropkodomo()
    {
        Novel(Dropkodomo());
    }

    IEnumerator Dropkodomo()
    {
        // Three UseItem checks run in sequence within one drop, each for a different item. Each
        // block plays only if its own call succeeds.
        bool dango = stageScreenMgr.UseItem(kibidangoDef.itemName, true);

        if (dango)
        {
            yield return Msg("なんだこれ･･･うめー！！", kodomoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("そうか", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("なんでこんなうまいもんくれるんだ？", kodomoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんとなく･･･？", momotarouKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("この恩は覚えておくぜ！", kodomoKao, NewNovelScreenMgr.FaceType.Left);

            // Read later by Dropurashima. For example, feeding kibidango first and then giving the
            // book yields urashima2Def; giving the book first yields urashima1Def.
            kodomoflg = 1;
        }

        bool urashima1 = stageScreenMgr.UseItem(urashima1Def.itemName, true);

        if (urashima1)
        {
            yield return Msg("こら！！がきども、やめろ！！僕のはーれむのため･･･いや亀が可哀想だからやめろ！！", urashimaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんだお前･･･いっつもそこらへんで釣りしてて見過ごしてたのに急に止めにきやがって･･･やっちまえ！！", kodomoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("ぎゃーー！！", urashimaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("浦島太郎が子供達にやられた。", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("･･･何か子供達の機嫌がよくなるものを先に渡しておけばよかったかもしれない", null, NewNovelScreenMgr.FaceType.None);
            // The urashima1Def path ends play with the SWORD_TATE ending.
            yield return stageScreenMgr.GoToEnd (Ends.EndType.SWORD_TATE);
        }

        bool urashima2 = stageScreenMgr.UseItem(urashima2Def.itemName, true);

        if (urashima2)
        {
            yield return Msg("こら！！がきども、やめろ！！僕のはーれむのため･･･いや亀が可哀想だからやめろ！！", urashimaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんだお前･･･いっつもそこらへんで釣りしてて見過ごしてたのに急に止めにきやがって･･･やっちまえ！！", kodomoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("･･･て、あれ。桃太郎の兄ちゃんもいるぞ･･･こいつの連れなのか？", kodomoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("そんなようなものだ", momotarouKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ちっ、ならさっきの団子のこともあるし、今回は見逃してやるよ", kodomoKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("子供達が去って行った", null, NewNovelScreenMgr.FaceType.None);
            yield return Msg("ふはは！！これが僕の実力だよ！！", urashimaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("あー･･･助けてくれてありがとうございました、浦島の人と･･･桃の人。良かったら竜宮城行きます？", kameKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("待ち望んだ展開キター！！もちろん行くよ！！", urashimaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("いや、俺は鬼退治の旅の途中で、鬼ヶ島ってところに行かないといけないから。そうだ、鬼ヶ島の場所を知らないかな？", momotarouKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("それぐらいでいいなら･･･でも、鬼退治ですか？最近悪い鬼の噂は聞かなくなったけど、まだいるのかな？", kameKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("桃太郎は鬼ヶ島の場所を教えてもらった", null, NewNovelScreenMgr.FaceType.None);
            // The urashima2Def path clears the stage.
            stageScreenMgr.StageClear();
        }
    }

    public void OnDropurashima()
    {
        Novel(Dropurashima());
    }

    IEnumerator Dropurashima()
    {
        bool ryuukyuu = stageScreenMgr.UseItem(ryuukyuuDef.itemName, true);
        if (ryuukyuu)
        {
            // Both branches play the same dialogue and differ only in the granted item; a
            // kodomoflg other than 0 or 1 grants nothing.
            if(kodomoflg == 0)
            {                
                yield return Msg("なんだいこの本は･･･海から釣れたのに濡れてないのか？竜宮伝説だって？",urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("なになに、ある日亀がいじめられてるのを助けた青年、", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("浦島太郎は美人だらけの天女達が住む楽園、竜宮城に招かれて毎日贅沢三昧･･･あれ？なんか不思議だな。", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("とても正義感がわいてきたぞ。あの亀を助けなくちゃいけない気がしてきた。", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("ただ、一人じゃ不安だな", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return GetItem(urashima1Def);
            }
            else if(kodomoflg == 1)
            {
                yield return Msg("なんだいこの本は･･･海から釣れたのに濡れてないのか？竜宮伝説だって？", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("なになに、ある日亀がいじめられてるのを助けた青年、", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("浦島太郎は美人だらけの天女達が住む楽園、竜宮城に招かれて毎日贅沢三昧･･･あれ？なんか不思議だな。", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("とても正義感がわいてきたぞ。あの亀を助けなくちゃいけない気がしてきた。", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("ただ、一人じゃ不安だな", urashimaKao, NewNovelScreenMgr.FaceType.Left);
                yield return GetItem(urashima2Def);
            }

        }
    }
}
