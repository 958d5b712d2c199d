using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The play screen: enables one stage at a time, holds the inventory the player drags items from,
/// and leads to the clear and end screens.
/// </summary>
public class StageScreenMgr : MonoBehaviour {
	/// <summary>Stage1 to Stage9, in order.</summary>
	public Stage[] stages;
	public GameObject alphaFilter;
	public GameObject topLevelFilter;
	/// <summary>Each slot shows the name of the item it holds.</summary>
	public Text[] itemSlots;
	public GameObject endScreen;
	public Text endTitle;
	public GameObject clearScreen;
	public TitleScreenMgr titleScreenMgr;

	int stageNumber;
	readonly List<ItemDef> items = new List<ItemDef>();
	/// <summary>The slot being dragged, or -1.</summary>
	int draggingSlot = -1;

	Stage stage { get { return stages[stageNumber - 1]; } }

	/// <summary>
	/// Activates only the given stage at view 0, so its OnEnable resets it, and starts with an
	/// empty inventory and no filter, end or clear screen.
	/// </summary>
	public void EnableStage(int stageNumber) {
		this.stageNumber = stageNumber;
		foreach (var s in stages) {
			s.gameObject.SetActive(false);
		}
		stage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		stage.gameObject.SetActive(true);
		items.Clear();
		ShowItems();
		alphaFilter.SetActive(false);
		endScreen.SetActive(false);
		clearScreen.SetActive(false);
	}

	public void StartStage() {
		stage.OnStart();
	}

	public void AddItem(ItemDef itemDef) {
		items.Add(itemDef);
		ShowItems();
	}

	void ShowItems() {
		for (int i = 0; i < itemSlots.Length; i++) {
			itemSlots[i].text = i < items.Count ? items[i].itemName : "";
		}
	}

	/// <summary>
	/// True when the item being dragged has this name; it leaves the inventory when consume.
	/// </summary>
	public bool UseItem(string itemName, bool consume = true) {
		if (draggingSlot < 0 || draggingSlot >= items.Count || items[draggingSlot].itemName != itemName) {
			return false;
		}
		if (consume) {
			items.RemoveAt(draggingSlot);
			draggingSlot = -1;
			ShowItems();
		}
		return true;
	}

	public void OnBeginDragItem(int slot) {
		draggingSlot = slot;
	}

	public void OnEndDragItem() {
		draggingSlot = -1;
	}

	/// <summary>
	/// Slides the stage to its view index, one screen width each.
	/// </summary>
	public void OnClickView(int index) {
		stage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-index * GetComponent<RectTransform>().sizeDelta.x, 0f);
		stage.OnView(index);
	}

	public void StageClear() {
		if (stageNumber > App.clearedStageNumber) {
			App.clearedStageNumber = stageNumber;
		}
		StartCoroutine(Clear());
	}

	IEnumerator Clear() {
		yield return Stage.BlackoutClear(this, null);
		clearScreen.SetActive(true);
	}

	/// <summary>
	/// With blackout, the stage fades out first and calls back with false.
	/// </summary>
	public IEnumerator GoToEnd(Ends.EndType endType, bool blackout = true) {
		if (blackout) {
			yield return stage.BlackoutGameOver(this, endType, null);
			yield break;
		}
		App.endStatuses[endType] = true;
		App.Save();
		endTitle.text = App.instance.ends.Get(endType).title;
		endScreen.SetActive(true);
	}

	public void SetEnabledTopLevelFilter(bool isEnabled) {
		topLevelFilter.SetActive(isEnabled);
	}

	public void OnClickRetryBtn() {
		App.instance.PlayBGM(App.instance.hanyouBGM);
		titleScreenMgr.OnRetry(stageNumber);
	}

	public void OnClickTopBtn() {
		App.instance.PlayBGM(App.instance.hanyouBGM);
		titleScreenMgr.ToTopFromStage();
	}
}
