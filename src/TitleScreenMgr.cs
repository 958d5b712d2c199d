/*
 * Drives the title, stage-select and endings screens and moves between them with DOTween slides
 * and fades. Init sets starting positions, wires every stage button to its stage number,
 * optionally plays the opening, and starts loading the promotional icons. The title and
 * stage-select panels sit side by side one screen width apart and are moved by their widths;
 * selecting a stage slides out the header, shows and hides the stage number label, fades both
 * panels, then calls StartStage once the sequence ends. alphaFilter is switched on for the length
 * of each transition and switched off in its final callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;
using System.Xml;

public class TitleScreenMgr : MonoBehaviour {
    public GameObject alphaFilter;
    public RectTransform titleScreen;
    public RectTransform selectStageScreen;
    public RectTransform stageScreen;
    /// <summary>
    /// False until the endings list has been built once; after that OnClickEndsBtn reuses the
    /// existing children rather than creating new ones.
    /// </summary>
    private bool initedEnds = false;
    public RectTransform endsRoot;
    public RectTransform endPrefab;
    public GameObject endsScreen;
    public RectTransform jisyaAdRoot;
    /// <summary>
    /// Set only after every icon slot has been filled, so a run that stops early on a parse error
    /// leaves it false and a later call tries again.
    /// </summary>
    private bool jisyakoukokuDone = false;

    public GameObject miKuria;
    public GameObject afterKuria;

    public RectTransform stageSelectHeader;
    public RectTransform showStageNumberLabel;
    public RectTransform stageBtnGroup;
    public StageScreenMgr stageScreenMgr;
    public GameObject settingPanelPrefab;

    /// <summary>
    /// Loads the promotional entries from a remote XML list, shuffles them and fills the child
    /// slots of jisyaAdRoot in child order. The slots are hidden first; after parsing, only as many
    /// slots as there are entries are shown, starting transparent, and each turns opaque once its
    /// icon has downloaded and its click handler is attached.
    /// </summary>
    IEnumerator JisyaKoukoku() {
        if (jisyakoukokuDone) {
            yield break;
        }
        
        for (int i = 0; i < jisyaAdRoot.childCount; i++) {
            var adTransform = jisyaAdRoot.GetChild(i);
            adTransform.gameObject.SetActive(false);
        }
        string dirUrl = "https://files.example/zisya";
        WWW www = new WWW(dirUrl + "/app.xml");
        yield return www;
        
        var doc = new XmlDocument();
        try {
            // If the downloaded text is not valid XML, the coroutine stops here with every slot
            // still hidden.
            doc.LoadXml(www.text);
        }
        catch (XmlException) {
            yield break;
        }
        
        var root = doc.DocumentElement;
        var list = new List<JisyaAdData>();
        // One entry per child element of the root: the image attribute names the icon file, and
        // the store link is built from the Android or iOS ID for the running platform, with the
        // editor using the Android link. On any other platform the url stays null.
        foreach (XmlElement node in root) {
            var data = new JisyaAdData();
            data.iconName = node.GetAttribute("image");
            if (Application.platform == RuntimePlatform.Android) {
                data.url = "https://play.google.com/store/apps/details?id=" + node.GetAttribute("androidID");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                data.url = "https://itunes.apple.com/jp/app/id" + node.GetAttribute("iosID") + "?mt=8";
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor) {
                data.url = "https://play.google.com/store/apps/details?id=" + node.GetAttribute("androidID");
            }
            list.Add(data);
        }

        // シャッフルする
        var rng = new System.Random();
        // In-place Fisher–Yates shuffle: with 3 entries, n goes to 2 and slot 2 swaps with a
        // random index 0–2, then n goes to 1 and slot 1 swaps with index 0–1, and the loop stops
        // at n 1.
        var n = list.Count;
        while (n > 1) {
            n--;
            var k = rng.Next(n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        
        // With 5 slots and 3 entries, slots 0–2 are shown at alpha 0 and slots 3–4 stay hidden.
        for (int i = 0; i < jisyaAdRoot.childCount; i++) {
            if (i >= list.Count) {
                break;
            }
            
            var adTransform = jisyaAdRoot.GetChild(i);
            adTransform.gameObject.SetActive(true);
            Globals.SetAlpha(adTransform.GetComponent<Image>(), 0f);
        }
        for (var i = 0; i < jisyaAdRoot.childCount; i++) {
            var adTransform = jisyaAdRoot.GetChild(i);
            if (i >= list.Count) { // データがなければ終了
                break;
            }
            var data = list[i];

            // Icons are fetched one after another, so each slot becomes visible only after all
            // earlier slots have loaded.
            var iconWWW = new WWW(dirUrl + "/" + data.iconName);
            yield return iconWWW;
            var tex = iconWWW.texture;
            // The sprite covers the whole texture with a centered pivot.
            var sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            adTransform.GetComponent<Image>().sprite = sprite;

            SetOnClickJisyaAd(adTransform.GetComponent<Button>(), data.url);

            Globals.SetAlpha(adTransform.GetComponent<Image>(), 1f);
        }
        jisyakoukokuDone = true;
    }
 
    /// <summary>
    /// Each url is captured in its own closure, so every button opens the link of the entry it was
    /// given.
    /// </summary>
    public void SetOnClickJisyaAd(Button ad, string url) {
        ad.onClick.AddListener(() => {
            Application.OpenURL(url);
        });
    }
    
    struct JisyaAdData {
        public string iconName;
        public string url;
    }

    void OnEnable() {
    }

    /// <summary>
    /// Plays the opening story, then goes straight into stage 1 without waiting for a button press.
    /// The title panel is moved off to the left and the select panel to the center while the filter
    /// fades in over one second, so the switch is hidden; the story screen is then reset and
    /// closed, and the filter is made transparent again.
    /// </summary>
    IEnumerator Op() {
        NewNovelScreenMgr.instance.gameObject.SetActive(true);
        yield return NewNovelScreenMgr.instance.Opening();

        titleScreen.anchoredPosition = new Vector2(-titleScreen.sizeDelta.x, 0f);
        selectStageScreen.anchoredPosition = Vector2.zero;

        alphaFilter.SetActive(true);

        var stageNumber = 1;
        showStageNumberLabel.GetComponent<Text>().text = stageNumber + "ステージ";
        // The header is moved off screen so only the stage number label is animated.
        stageSelectHeader.anchoredPosition = new Vector2(-selectStageScreen.sizeDelta.x, 0f);

        yield return NewNovelScreenMgr.instance.Seq(DOTween.Sequence().Append(alphaFilter.GetComponent<Image>().DOFade(1f, 1f)));
        NewNovelScreenMgr.instance.ResetOp();
        NewNovelScreenMgr.instance.gameObject.SetActive(false);
        Globals.SetAlpha(alphaFilter.GetComponent<Image>(), 0f);

        yield return new WaitForSeconds(0.5f);

        var seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.Append(showStageNumberLabel.DOLocalMoveX(0f, 0.5f));
        seq.AppendInterval(1f);
        seq.Append(showStageNumberLabel.DOLocalMoveX(-selectStageScreen.sizeDelta.x, 0.5f));
        seq.AppendInterval(0.5f);
        var selectStageScreenCanvasGroup = selectStageScreen.GetComponent<CanvasGroup>();
        var titleScreenCanvasGroup = titleScreen.GetComponent<CanvasGroup>();
        seq.Join(selectStageScreenCanvasGroup.DOFade(0f, 0.25f));
        seq.Join(titleScreenCanvasGroup.DOFade(0f, 0.25f));
        seq.AppendCallback(() => {
            titleScreen.gameObject.SetActive(false);
            selectStageScreen.gameObject.SetActive(false);
            alphaFilter.SetActive(false);
            stageScreenMgr.StartStage();
        });
        seq.Play();

        // Runs as soon as the sequence starts, before its final callback calls StartStage.
        stageScreenMgr.EnableStage(stageNumber);
    }

    /// <summary>
    /// Resets both panels to their starting layout and rebuilds the stage buttons from
    /// App.clearedStageNumber. The opening runs only when it is not skipped and App.opMita is
    /// false; the icon loader starts in every case.
    /// </summary>
    public void Init() {
        endsScreen.SetActive(false);
        titleScreen.gameObject.SetActive(true);
        selectStageScreen.gameObject.SetActive(true);
        stageScreen.gameObject.SetActive(true);

        selectStageScreen.anchoredPosition = new Vector3(titleScreen.sizeDelta.x, 0f, 0f);
        // Adds the select panel width to the label's current x, keeping it off screen to the right
        // while the panel itself is there.
        showStageNumberLabel.anchoredPosition = new Vector2(showStageNumberLabel.anchoredPosition.x + selectStageScreen.sizeDelta.x, showStageNumberLabel.anchoredPosition.y);

        var btns = stageBtnGroup.GetComponentsInChildren<Button>();
        for (int i = 0; i < btns.Length; i++) {
            SetStageBtnListener(btns[i], i);
        }

        if (App.instance.skipOpening) {
            NewNovelScreenMgr.instance.gameObject.SetActive(false);
        }
        else {
            if (App.opMita) {
                NewNovelScreenMgr.instance.gameObject.SetActive(false);
            }
            else {
                StartCoroutine(Op());
            }
        }
        StartCoroutine(JisyaKoukoku());
    }

    /// <summary>
    /// Puts the select panel back in view at full opacity with the label off to its right, then
    /// reuses the normal stage-selection path for the same stage.
    /// </summary>
    public void OnRetry(int stageNumber) {
        selectStageScreen.anchoredPosition = Vector2.zero;
        selectStageScreen.gameObject.SetActive(true);
        showStageNumberLabel.anchoredPosition = new Vector2(selectStageScreen.sizeDelta.x, showStageNumberLabel.anchoredPosition.y);
        selectStageScreen.GetComponent<CanvasGroup>().alpha = 1f;
        OnClickStageBtn(stageNumber);
    }

    public void EnableAllStages() {
        // With clearedStageNumber 11, the rule in SetStageBtnListener opens the buttons with
        // indices 0 to 11.
        App.clearedStageNumber = 11;
        var btns = stageBtnGroup.GetComponentsInChildren<Button>();
        for (int i = 0; i < btns.Length; i++) {
            SetStageBtnListener(btns[i], i);
        }
    }

    /// <summary>
    /// Init shifts the label relative to its current position, so this overwrites it with an
    /// absolute position to the right of the select panel.
    /// </summary>
    public void ToTopFromStage() {
        Init();
        titleScreen.GetComponent<CanvasGroup>().alpha = 1f;
        titleScreen.anchoredPosition = Vector2.zero;

        selectStageScreen.GetComponent<CanvasGroup>().alpha = 1f;
        selectStageScreen.anchoredPosition = new Vector2(titleScreen.sizeDelta.x, 0f);
        stageSelectHeader.anchoredPosition = Vector2.zero;
        showStageNumberLabel.anchoredPosition = new Vector2(selectStageScreen.anchoredPosition.x + selectStageScreen.sizeDelta.x, showStageNumberLabel.anchoredPosition.y);
    }

    public void OnClickOpeningBtn() {
        StartCoroutine( ClickOpeningBtn() );
    }

    /// <summary>
    /// Replays the opening on demand; FadeResetOp is called instead of the ResetOp call in Op.
    /// </summary>
    IEnumerator ClickOpeningBtn() {
        App.instance.PlaySE(App.instance.posiBtnSE);
            
        NewNovelScreenMgr.instance.gameObject.SetActive(true);
        
        yield return NewNovelScreenMgr.instance.Opening();
        yield return NewNovelScreenMgr.instance.FadeResetOp();
    }
    
    public void OnClickStartBtn() {
        App.instance.PlaySE(App.instance.posiBtnSE);
        
        alphaFilter.SetActive(true);

        var seq = DOTween.Sequence();
        // Both panels slide left by one width together, moving the select panel into view.
        seq.Join(titleScreen.DOLocalMoveX(-titleScreen.sizeDelta.x, 0.5f));
        seq.Join(selectStageScreen.DOLocalMoveX(0f, 0.5f));
        seq.AppendCallback(() => {
            alphaFilter.SetActive(false);
        });
        seq.Play();
    }

    public void OnClickTopBtn() {
        App.instance.PlaySE(App.instance.closeBtnSE);
        
        alphaFilter.SetActive(true);

        var seq = DOTween.Sequence();
        seq.Join(titleScreen.DOLocalMoveX(0f, 0.5f));
        seq.Join(selectStageScreen.DOLocalMoveX(titleScreen.sizeDelta.x, 0.5f));
        seq.AppendCallback(() => {
            alphaFilter.SetActive(false);
        });
        seq.Play();
    }
    
    /// <summary>
    /// A button at zero-based index i opens stage i+1 when i is at most App.clearedStageNumber;
    /// with clearedStageNumber 2, buttons 0–2 open stages 1–3 and button 3 is dimmed to 0.2 alpha
    /// and disabled. Listeners are removed before one is added so repeated Init calls do not stack
    /// them.
    /// </summary>
    private void SetStageBtnListener(Button btn, int index) {
        var canvasGroup = btn.GetComponent<CanvasGroup>();
        if (index <= App.clearedStageNumber) {
            btn.interactable = true;
            canvasGroup.alpha = 1f;
        
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(delegate {
                OnClickStageBtn(index + 1);
            });
        }
        else {
            canvasGroup.alpha = 0.2f;
            btn.interactable = false;
        }
    }

    // callbacked by OnClick event of stages buttons
    public void OnClickStageBtn(int stageNumber) {
        App.instance.PlaySE(App.instance.posiBtnSE);
        
        alphaFilter.SetActive(true);
        
        // The label text is set before the sequence starts because the label slides into view
        // during it.
        showStageNumberLabel.GetComponent<Text>().text = stageNumber + "ステージ";

        var seq = DOTween.Sequence();
        // The header slides off with an InBack ease, then the number label crosses to the center,
        // holds for one second and leaves to the left.
        seq.Append(stageSelectHeader.DOLocalMoveX(-selectStageScreen.sizeDelta.x, 0.5f).SetEase(Ease.InBack));
        seq.Append(showStageNumberLabel.DOLocalMoveX(0f, 0.5f));
        seq.AppendInterval(1f);
        seq.Append(showStageNumberLabel.DOLocalMoveX(-selectStageScreen.sizeDelta.x, 0.5f));
        seq.AppendInterval(0.5f);
        var selectStageScreenCanvasGroup = selectStageScreen.GetComponent<CanvasGroup>();
        var titleScreenCanvasGroup = titleScreen.GetComponent<CanvasGroup>();
        seq.Join(selectStageScreenCanvasGroup.DOFade(0f, 0.25f));
        seq.Join(titleScreenCanvasGroup.DOFade(0f, 0.25f));
        seq.AppendCallback(() => {
            titleScreen.gameObject.SetActive(false);
            selectStageScreen.gameObject.SetActive(false);
            alphaFilter.SetActive(false);
            stageScreenMgr.StartStage();
        });
        seq.Play();

        stageScreenMgr.EnableStage(stageNumber);
    }
    
    public void OnClickSettingBtn() {
        App.instance.PlaySE(App.instance.posiBtnSE);
        
        Globals.ShowSettingPanel(settingPanelPrefab, GetComponent<RectTransform>(), alphaFilter);
    }

    public void OnClickEndsBtn() {
        App.instance.PlaySE(App.instance.posiBtnSE);
        
        var i = 0;
        // Makes one row per EndType value in enum order; on later calls row i is taken from the
        // i-th child of endsRoot, so the children must stay in that order and count. A row shows
        // its title at full opacity only when App.endStatuses holds that ending with the value
        // true; a missing key or false shows the placeholder at 0.4 alpha.
        foreach (Ends.EndType e in System.Enum.GetValues(typeof(Ends.EndType))) {
            Transform newEnd = initedEnds ? endsRoot.GetChild(i) : Instantiate(endPrefab);
            if (!initedEnds) {
                newEnd.SetParent(endsRoot);
                newEnd.localScale = Vector3.one;
                // The number label is written only when the row is first created, as it depends
                // only on the enum position.
                newEnd.Find("NumberLabel").GetComponent<Text>().text = "No." + (i + 1);
            }

            bool isCleared = App.endStatuses.ContainsKey(e) && App.endStatuses[e];
            if (isCleared) {
                var title = App.instance.ends.Get(e).title;
                newEnd.Find("Text").GetComponent<Text>().text = title;
                newEnd.GetComponent<CanvasGroup>().alpha = 1f;
            }
            else {
                newEnd.Find("Text").GetComponent<Text>().text = "？？？";
                newEnd.GetComponent<CanvasGroup>().alpha = 0.4f;
            }

            i++;
        }

        initedEnds = true;

        endsScreen.SetActive(true);
    }

    public void OnClickCloseEndsBtn() {
        App.instance.PlaySE(App.instance.closeBtnSE);
        
        endsScreen.SetActive(false);
    }

}
