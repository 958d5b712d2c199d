using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The overlay that stages and the title run their scripts on: messages with a face on either
/// side, options, the got-item pop-up, tween sequences and frame animations, and the opening.
/// Each waits for the player's tap (OnClickNext or OnClickOption).
/// </summary>
public class NewNovelScreenMgr : MonoBehaviour {
	public static NewNovelScreenMgr instance;

	public enum FaceType {
		Left,
		Right,
		None,
	}

	public GameObject msgPanel;
	public Text msgText;
	public Image leftFace;
	public Image rightFace;
	public Button[] optionBtns;
	public GameObject getItemPanel;
	public Text getItemText;
	public CanvasGroup opPanel;
	public StageScreenMgr stageScreenMgr;

	public int selectedOptionIndex;
	bool clickedNext;

	void Awake() {
		instance = this;
	}

	public void OnClickNext() {
		clickedNext = true;
	}

	public void OnClickOption(int index) {
		selectedOptionIndex = index;
	}

	/// <summary>
	/// Only a tap made while waiting counts.
	/// </summary>
	IEnumerator WaitNext() {
		clickedNext = false;
		while (!clickedNext) {
			yield return null;
		}
	}

	public IEnumerator Msg(string msg, Sprite kao, FaceType faceType, bool closeMsgPanel) {
		msgText.text = msg;
		ShowFace(leftFace, faceType == FaceType.Left ? kao : null);
		ShowFace(rightFace, faceType == FaceType.Right ? kao : null);
		msgPanel.SetActive(true);
		yield return WaitNext();
		if (closeMsgPanel) {
			msgPanel.SetActive(false);
		}
	}

	void ShowFace(Image face, Sprite kao) {
		face.sprite = kao;
		face.gameObject.SetActive(kao != null);
	}

	/// <summary>
	/// Shows one button per text and waits until one is chosen.
	/// </summary>
	public IEnumerator Options(string[] texts) {
		for (int i = 0; i < optionBtns.Length; i++) {
			optionBtns[i].gameObject.SetActive(i < texts.Length);
			optionBtns[i].GetComponent<Text>().text = i < texts.Length ? texts[i] : "";
		}
		selectedOptionIndex = -1;
		while (selectedOptionIndex < 0) {
			yield return null;
		}
		foreach (var optionBtn in optionBtns) {
			optionBtn.gameObject.SetActive(false);
		}
	}

	public IEnumerator Seq(Sequence seq) {
		seq.Play();
		yield return seq.WaitForCompletion();
	}

	public IEnumerator Anim(Image image, Sprite[] sprites, float dur) {
		foreach (var sprite in sprites) {
			image.sprite = sprite;
			yield return new WaitForSeconds(dur);
		}
	}

	/// <summary>
	/// Shows the item's name and puts the item in the stage's inventory.
	/// </summary>
	public IEnumerator ShowGetItemPanel(ItemDef itemDef) {
		getItemText.text = itemDef.itemName;
		getItemPanel.SetActive(true);
		stageScreenMgr.AddItem(itemDef);
		yield return WaitNext();
		getItemPanel.SetActive(false);
	}

	public void HideMsgPanel() {
		msgPanel.SetActive(false);
	}

	/// <summary>
	/// Shows the opening until the player taps, then marks it seen.
	/// </summary>
	public IEnumerator Opening() {
		opPanel.gameObject.SetActive(true);
		yield return WaitNext();
		App.opMita = true;
	}

	public void ResetOp() {
		opPanel.gameObject.SetActive(false);
		opPanel.alpha = 1f;
	}

	public IEnumerator FadeResetOp() {
		yield return Seq(DOTween.Sequence().Append(opPanel.DOFade(0f, 1f)));
		ResetOp();
		gameObject.SetActive(false);
	}
}
