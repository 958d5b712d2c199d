/*
 * Base component for stage scenes: subclasses build dialogue and animation coroutines out of the
 * helpers below and run them through Novel. Msg, Seq, Anim, Options and GetItem each switch on the
 * NewNovelScreenMgr singleton's object and then wait on the matching routine of that manager.
 * Novel switches the object off again only after the whole sequence has finished. The two Blackout
 * routines fade the stage's alpha filter to black, run a caller-supplied coroutine, and hide the
 * message panel; the game-over variant also changes the music and moves on to an ending.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Stage : MonoBehaviour
{
	public StageScreenMgr stageScreenMgr;

	public virtual void OnStart() { }
	public virtual void OnView(int index) { }

	/// <summary>
	/// The coroutine is owned by this component, so it stops with it if the stage object is
	/// disabled, and then the step that hides the novel screen does not run.
	/// </summary>
	protected void Novel(System.Collections.IEnumerator coroutine) {
		StartCoroutine(_Novel(coroutine));
	}
	private System.Collections.IEnumerator _Novel(System.Collections.IEnumerator coroutine) {
		// Yielding a nested IEnumerator makes Unity run it to completion before continuing, so the
		// novel screen stays visible for the whole sequence.
		yield return coroutine;
		NewNovelScreenMgr.instance.gameObject.SetActive(false);
	}

	protected void MsgNovel(string msg, Sprite kao, NewNovelScreenMgr.FaceType faceType = NewNovelScreenMgr.FaceType.Right) {
		Novel(this.Msg(msg, kao, faceType, true));
	}

	/// <summary>
	/// The face type comes before the params array, so callers pass it explicitly whenever they
	/// pass more than one message.
	/// </summary>
	protected void MsgNovel(Sprite kao, NewNovelScreenMgr.FaceType faceType = NewNovelScreenMgr.FaceType.Right, params string[] msgs) {
		Novel(_MsgNovel(faceType, kao, msgs));
	}
	private System.Collections.IEnumerator _MsgNovel(NewNovelScreenMgr.FaceType faceType, Sprite kao, string[] msgs) {
		// Messages play strictly one after another, and each one waits for its own routine to
		// finish.
		foreach (var msg in msgs) {
			yield return this.Msg(msg, kao, faceType, true);
		}
	}

	/// <summary>
	/// The screen object is activated on every call, not just once per sequence, so a helper used
	/// outside Novel still shows its panel.
	/// </summary>
	protected System.Collections.IEnumerator Msg(string msg, Sprite kao = null, NewNovelScreenMgr.FaceType faceType = NewNovelScreenMgr.FaceType.Right, bool closeMsgPanel = true) {
		NewNovelScreenMgr.instance.gameObject.SetActive(true);
		yield return NewNovelScreenMgr.instance.Msg(msg, kao, faceType, closeMsgPanel);
	}
	protected System.Collections.IEnumerator Seq(DG.Tweening.Sequence seq) {
		NewNovelScreenMgr.instance.gameObject.SetActive(true);
		yield return StartCoroutine(NewNovelScreenMgr.instance.Seq(seq));
	}
	protected System.Collections.IEnumerator Anim(Image image, Sprite[] sprites, float dur) {
		NewNovelScreenMgr.instance.gameObject.SetActive(true);
		yield return StartCoroutine(NewNovelScreenMgr.instance.Anim(image, sprites, dur));
	}
	protected System.Collections.IEnumerator Options(params string[] texts) {
		NewNovelScreenMgr.instance.gameObject.SetActive(true);
		yield return StartCoroutine(NewNovelScreenMgr.instance.Options(texts));
	}
	/// <summary>
	/// Only meaningful after an Options coroutine has finished, since it reads whatever index the
	/// manager last recorded.
	/// </summary>
	protected int selectedOptionIndex { get { return NewNovelScreenMgr.instance.selectedOptionIndex; } }

	protected void HideMsgPanel() {
		NewNovelScreenMgr.instance.msgPanel.SetActive(false);
	}
	protected System.Collections.IEnumerator GetItem(ItemDef itemDef) {
		NewNovelScreenMgr.instance.gameObject.SetActive(true);
		yield return NewNovelScreenMgr.instance.ShowGetItemPanel(itemDef);
	}

	/// <summary>
	/// Stops the music, fades the filter from clear to opaque black over 2 seconds, holds for 0.5
	/// seconds, starts another track, runs the callback and then hands the ending type to GoToEnd
	/// with false as its second argument.
	/// </summary>
	public System.Collections.IEnumerator BlackoutGameOver(StageScreenMgr stageScreenMgr, Ends.EndType endType, System.Collections.IEnumerator callback) {
		App.instance.StopBGM();
		var filterImage = stageScreenMgr.alphaFilter.GetComponent<Image>();
		NewNovelScreenMgr.instance.HideMsgPanel();
		filterImage.gameObject.SetActive(true);
		// Starting from transparent black makes the fade begin from invisible, whatever colour the
		// filter was left at earlier.
		filterImage.color = new Color32(0, 0, 0, 0);
		var seq = DOTween.Sequence();
		seq.Append(filterImage.DOFade(1.0f, 2));
		seq.AppendInterval(0.5f);
		yield return NewNovelScreenMgr.instance.Seq(seq);
		App.instance.PlayBGM(App.instance.sabisiiMuraBGM);
		yield return callback;
		NewNovelScreenMgr.instance.HideMsgPanel();
		yield return stageScreenMgr.GoToEnd(endType, false);
	}

	/// <summary>
	/// Same fade as BlackoutGameOver, but static, with no new music and no ending call, so the
	/// caller decides what follows the callback.
	/// </summary>
	public static System.Collections.IEnumerator BlackoutClear(StageScreenMgr stageScreenMgr, System.Collections.IEnumerator callback) {
		App.instance.StopBGM();
		var filterImage = stageScreenMgr.alphaFilter.GetComponent<Image>();
		NewNovelScreenMgr.instance.HideMsgPanel();
		filterImage.gameObject.SetActive(true);
		filterImage.color = new Color32(0, 0, 0, 0);
		var seq = DOTween.Sequence();
		seq.Append(filterImage.DOFade(1.0f, 2));
		seq.AppendInterval(0.5f);
		yield return NewNovelScreenMgr.instance.Seq(seq);
		yield return callback;
		NewNovelScreenMgr.instance.HideMsgPanel();
	}
}
