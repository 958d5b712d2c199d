// The host's part, which Unity plays in the game: builds the scene in code, delivers the player's
// commands, runs the frames and shows what a player would see. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public sealed class Scene : IDisposable
{
	/// <summary>
	/// Reference screen size in canvas units. Screen gives objects this size, Show treats |x| &gt;=
	/// Width as off screen, and Covers needs at least this size.
	/// </summary>
	const float Width = 1080f, Height = 1920f;
	/// <summary>
	/// Names of objects that Fill makes under a stage's field. They are then moved directly under
	/// the stage and deactivated, so they show only once stage code activates them.
	/// </summary>
	static readonly string[] revealedOnly = { "hannnin", "ika", "panthu", "sword", "netyan", "haha", "tantei" };
	/// <summary>
	/// Objects placed one screen width right of their parent. At view 0 they sit at x 1080 and Show
	/// leaves them out; once the stage slides to -1080 they sum to 0 and appear.
	/// </summary>
	static readonly string[] inViewOne = { "hannnin", "ika", "panthu", "akaoni", "aooni", "midorioni" };

	/// <summary>
	/// Every object made here hangs under root, so Dispose destroys the whole scene at once.
	/// </summary>
	readonly GameObject root = new GameObject("Scene");
	readonly Transform canvas;

	/// <summary>
	/// Builds the scene inactive, fills every component's public fields with objects named after
	/// the field, then activates it, as loading a scene does.
	/// </summary>
	public Scene() {
		// Kept inactive while building so no component wakes before its fields are filled; the
		// final SetActive(true) starts them all together.
		root.SetActive(false);
		var prefabs = New("Prefabs", root.transform);
		// Templates stay under this inactive object, away from the canvas that Find and Show walk.
		prefabs.SetActive(false);
		var app = New("App", root.transform).AddComponent<App>();
		New("BGM", root.transform).AddComponent<bgm>();
		// Find and Show start from canvas, so objects outside it, such as App, BGM and the
		// templates, are never shown or clickable.
		canvas = Screen("Canvas", root.transform).transform;
		var title = canvas.gameObject.AddComponent<TitleScreenMgr>();
		var stageMgr = Screen("stageScreen", canvas).AddComponent<StageScreenMgr>();
		var select = Screen("selectStageScreen", canvas, typeof(Image), typeof(CanvasGroup));
		var titleScreen = Screen("titleScreen", canvas, typeof(Image), typeof(CanvasGroup));
		var endsScreen = Screen("endsScreen", canvas, typeof(Image));
		var novel = Screen("novelScreen", canvas).AddComponent<NewNovelScreenMgr>();
		app.titleScreenMgr = title;

		for (int i = 1; i <= 9; i++) {
			// Each concrete stage class is found by the name Stage1 to Stage9 in Stage's assembly,
			// so each must exist there and derive from Stage for the cast.
			var stage = (Stage)New("Stage" + i, stageMgr.transform).AddComponent(typeof(Stage).Assembly.GetType("Stage" + i));
			var field = New("field", stage.transform).transform;
			stage.stageScreenMgr = stageMgr;
			// Objects the stage's code looks up by name.
			if (i == 1) {
				New("Slash", New("Slime", field, typeof(Image)).transform, typeof(Image)).SetActive(false);
				New("Coin", field, typeof(Image));
			}
			if (i == 2) {
				New("Slash", New("PoisonSlime", field, typeof(Image)).transform, typeof(Image)).SetActive(false);
			}
			// Fill runs before the two loops below because they move and place objects that Fill
			// creates. Fields already set, such as stageScreenMgr, are left alone.
			Fill(stage, field);
			foreach (var child in Children(field).Where(c => revealedOnly.Contains(c.name)).ToArray()) {
				child.SetParent(stage.transform);
				child.gameObject.SetActive(false);
			}
			foreach (var child in All(stage.transform).Where(c => inViewOne.Contains(c.name))) {
				((RectTransform)child).anchoredPosition = new Vector2(Width, 0f);
			}
			// Every stage starts inactive; EnableStage later activates exactly one.
			stage.gameObject.SetActive(false);
		}
		// At this point the nine stages are stageMgr's only children, so index 0 to 8 is Stage1 to
		// Stage9. This must come before the slots and screens below are added under stageMgr, or
		// non-stage children would give null entries.
		stageMgr.stages = Children(stageMgr.transform).Select(t => t.GetComponent<Stage>()).ToArray();
		var stage2 = (Stage2)stageMgr.stages[1];
		// stage2.girl exists only because Fill created it above.
		New("Heal", stage2.girl.transform, typeof(Image)).SetActive(false);
		// Fill adds Button components but no listeners, so this click handler has to be wired by
		// hand.
		stage2.gomibako.onClick.AddListener(stage2.OnClickGomibako);
		// Range(1, 8) gives slots itemSlot1 to itemSlot8 at indices 0 to 7. Do's drop command
		// finds a slot by the text shown in it.
		stageMgr.itemSlots = Enumerable.Range(1, 8).Select(i => New("itemSlot" + i, stageMgr.transform, typeof(Text)).GetComponent<Text>()).ToArray();
		stageMgr.alphaFilter = Screen("alphaFilter", stageMgr.transform, typeof(Image));
		// Made with New, not Screen, so it has no full-screen size and Covers never counts it as
		// hiding its siblings.
		stageMgr.topLevelFilter = New("topLevelFilter", stageMgr.transform, typeof(Image));
		stageMgr.endScreen = Screen("endScreen", stageMgr.transform, typeof(Image));
		stageMgr.clearScreen = Screen("clearScreen", stageMgr.transform, typeof(Image));
		stageMgr.endTitle = New("endTitle", stageMgr.endScreen.transform, typeof(Text)).GetComponent<Text>();
		stageMgr.titleScreenMgr = title;
		// Runs after the explicit assignments so it only fills the fields still null.
		Fill(stageMgr, stageMgr.transform);
		// These start hidden so nothing covers the stages; each is activated later by
		// StageScreenMgr.
		foreach (var hidden in new[] { stageMgr.alphaFilter, stageMgr.topLevelFilter, stageMgr.endScreen, stageMgr.clearScreen }) {
			hidden.SetActive(false);
		}

		title.titleScreen = titleScreen.transform as RectTransform;
		title.selectStageScreen = select.transform as RectTransform;
		title.stageScreen = stageMgr.transform as RectTransform;
		title.endsScreen = endsScreen;
		title.endsRoot = New("endsRoot", endsScreen.transform).transform as RectTransform;
		title.stageScreenMgr = stageMgr;
		title.stageSelectHeader = New("stageSelectHeader", select.transform, typeof(Image)).transform as RectTransform;
		title.showStageNumberLabel = New("showStageNumberLabel", select.transform, typeof(Text)).transform as RectTransform;
		title.stageBtnGroup = New("stageBtnGroup", select.transform).transform as RectTransform;
		for (int i = 1; i <= 9; i++) {
			New("stageBtn" + i, title.stageBtnGroup, typeof(Image), typeof(Button), typeof(CanvasGroup));
		}
		title.jisyaAdRoot = New("jisyaAdRoot", titleScreen.transform).transform as RectTransform;
		for (int i = 1; i <= 4; i++) {
			New("ad" + i, title.jisyaAdRoot, typeof(Image), typeof(Button));
		}
		var entry = New("endPrefab", prefabs.transform, typeof(Image), typeof(CanvasGroup));
		New("NumberLabel", entry.transform, typeof(Text));
		New("Text", entry.transform, typeof(Text));
		title.endPrefab = entry.transform as RectTransform;
		title.settingPanelPrefab = New("settingPanel", prefabs.transform, typeof(Image));
		// closeBtn is the panel's only Button, so it is the one Globals.ShowSettingPanel picks
		// with First() and wires to close the panel.
		New("closeBtn", title.settingPanelPrefab.transform, typeof(Image), typeof(Button));
		title.alphaFilter = Screen("alphaFilter", canvas, typeof(Image));
		// Alpha 0 makes Show treat this filter as blank, and Covers never counts it, so while
		// active it hides nothing beneath it.
		title.alphaFilter.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		title.alphaFilter.SetActive(false);
		Fill(title, titleScreen.transform);

		novel.msgPanel = New("msgPanel", novel.transform, typeof(Image));
		novel.msgText = New("msgText", novel.msgPanel.transform, typeof(Text)).GetComponent<Text>();
		novel.leftFace = New("leftFace", novel.msgPanel.transform, typeof(Image)).GetComponent<Image>();
		novel.rightFace = New("rightFace", novel.msgPanel.transform, typeof(Image)).GetComponent<Image>();
		// Text sits on the same object as each Button because Options reads GetComponent<Text>()
		// from the button. Indices 0 to 2 match OnClickOption(index).
		novel.optionBtns = Enumerable.Range(0, 3).Select(i => New("optionBtn" + i, novel.transform, typeof(Button), typeof(Text)).GetComponent<Button>()).ToArray();
		novel.getItemPanel = New("getItemPanel", novel.transform, typeof(Image));
		novel.getItemText = New("getItemText", novel.getItemPanel.transform, typeof(Text)).GetComponent<Text>();
		novel.stageScreenMgr = stageMgr;
		Fill(novel, novel.transform);
		// Every panel under the overlay, including those Fill just made, starts hidden; the
		// overlay object itself stays active.
		foreach (var panel in Children(novel.transform)) {
			panel.gameObject.SetActive(false);
		}

		// The AudioSources become objects named bgmSource and seSource, and the clips are named
		// after their fields, so the log reads, for example, "bgmSource plays hanyouBGM".
		Fill(app, app.transform);
		// App's Start calls titleScreenMgr.Init, which relies on app.titleScreenMgr having been
		// assigned above.
		root.SetActive(true);
	}

	public void Dispose() {
		UnityEngine.Object.Destroy(root);
	}

	/// <summary>
	/// Runs one command ("Type.Method [arg]", "click Name" or "drop Item Type.Method [arg]"), then
	/// about ten seconds of frames, and returns what the player sees.
	/// </summary>
	public string Do(string command) {
		// Removing empty entries makes Do("") a no-op command, so the launch only runs frames and
		// shows the scene.
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var said = new StringBuilder();
		if (words.Length >= 2 && words[0] == "click") {
			var button = Find(words[1])?.GetComponent<Button>();
			// A found but locked or disabled button is reported instead of clicked, as a player
			// could not press it.
			if (button == null || !button.interactable || !button.enabled) {
				said.AppendLine("? no button to click: " + words[1]);
			}
			else {
				button.onClick.Invoke();
			}
		}
		else if (words.Length >= 3 && words[0] == "drop") {
			var stageMgr = Component<StageScreenMgr>();
			// Matches the shown name, so with duplicates the first slot wins. The drag stays open
			// during the call so UseItem inside it sees the slot; if UseItem consumes the item it
			// has already cleared the drag.
			var slot = Array.FindIndex(stageMgr.itemSlots, t => t.text == words[1]);
			if (slot < 0) {
				said.AppendLine("? no " + words[1] + " in the inventory");
			}
			else {
				stageMgr.OnBeginDragItem(slot);
				said.Append(Call(words.Skip(2).ToArray()));
				stageMgr.OnEndDragItem();
			}
		}
		else if (words.Length > 0) {
			said.Append(Call(words));
		}
		// 200 frames of 0.05 s give 10 s of game time, so tweens and waits shorter than that
		// finish before the scene is shown.
		for (int i = 0; i < 200; i++) {
			Host.Frame(0.05f);
		}
		return said + Show();
	}

	/// <summary>The active scene object of that name, or null.</summary>
	public GameObject Find(string name) {
		// Search is pre-order: a parent before its children, earlier siblings first. With
		// duplicate names, such as the two alphaFilter objects, the first active one in that order
		// wins.
		return All(canvas).FirstOrDefault(t => t.name == name && t.gameObject.activeInHierarchy)?.gameObject;
	}

	T Component<T>() where T : class {
		// First throws when no object carries a T.
		return All(root.transform).Select(t => t.GetComponent<T>()).First(c => c != null);
	}

	/// <summary>Calls a scene component's public method as a button or event trigger would.</summary>
	string Call(string[] words) {
		var names = words[0].Split('.');
		// GetComponent<MonoBehaviour>() yields one component per object, so only that component's
		// type name is compared.
		var target = All(root.transform).Select(t => t.GetComponent<MonoBehaviour>()).FirstOrDefault(c => c != null && c.GetType().Name == names[0]);
		// Anything other than exactly "Type.Method" gives null here. GetMethod throws when the
		// public method name is overloaded.
		var method = names.Length == 2 ? target?.GetType().GetMethod(names[1]) : null;
		var parameters = method?.GetParameters();
		// The word count must equal the parameter count, so "StageScreenMgr.OnClickView 1" works
		// and optional parameters must still be given.
		if (method == null || parameters.Length != words.Length - 1) {
			return "? no such method: " + string.Join(" ", words) + Environment.NewLine;
		}
		// int.Parse throws for a word that is not a number, and that exception leaves Do.
		var args = parameters.Select((p, i) => Argument(p.ParameterType, words[i + 1])).ToArray();
		// An argument is null when no active object has that name or the object lacks the
		// requested component.
		if (args.Contains(null)) {
			return "? no active object " + words[1] + Environment.NewLine;
		}
		var call = new UnityEvent();
		// Calling a method that returns IEnumerator only creates the iterator, so coroutine
		// methods do nothing when called this way.
		call.AddListener(() => method.Invoke(target, args));
		call.Invoke();
		return "";
	}

	object Argument(Type type, string word) {
		if (type == typeof(int)) {
			return int.Parse(word);
		}
		var found = Find(word);
		return type == typeof(GameObject) ? found : found?.GetComponent(type);
	}

	/// <summary>
	/// The log, then every shown object to three levels below the canvas and every deeper one that
	/// shows a text, a sprite or a button. Hidden: inactive, off screen by its own position, under a
	/// transparent canvas group, or behind a later sibling that covers the screen with an opaque image.
	/// </summary>
	string Show() {
		var shown = new StringBuilder();
		foreach (var line in Host.TakeLog()) {
			shown.AppendLine("> " + line);
		}
		Show(canvas, "Canvas", 0, 0f, shown);
		return shown.ToString();
	}

	void Show(Transform t, string path, int depth, float x, StringBuilder shown) {
		var group = t.GetComponent<CanvasGroup>();
		// x is summed before the checks, so each child gets the screen x of its ancestors plus its
		// own: a stage at -1080 plus a child at 1080 gives 0.
		x += t.localPosition.x;
		// Returning here skips the whole subtree, not just this object.
		if (!t.gameObject.activeSelf || group != null && group.alpha <= 0f) {
			return;
		}
		var image = t.GetComponent<Image>();
		var text = t.GetComponent<Text>();
		var button = t.GetComponent<Button>();
		var notes = new List<string>();
		if (text != null && text.text != "") {
			notes.Add("\"" + text.text + "\"");
		}
		if (image != null && image.sprite != null && image.color.a > 0f) {
			notes.Add("[" + image.sprite.name + "]");
		}
		if (button != null) {
			notes.Add(button.interactable && button.enabled ? "(button)" : "(locked)");
		}
		if (group != null && group.alpha < 1f) {
			notes.Add("alpha " + group.alpha);
		}
		var blank = image != null && image.color.a <= 0f || text != null && text.text == "";
		// Depth 0 is the Canvas itself. A deep object with nothing to note is not printed, but its
		// children are still visited below.
		if (depth > 0 && Math.Abs(x) < Width && (notes.Count > 0 || depth <= 3 && !blank)) {
			shown.AppendLine(path + (notes.Count > 0 ? " " + string.Join(" ", notes) : ""));
		}
		var children = Children(t).ToArray();
		// Later siblings draw on top, so the last child that covers the screen hides all earlier
		// ones. With no cover, -1 becomes 0 and every child is shown.
		var cover = Array.FindLastIndex(children, c => Covers(c, x));
		foreach (var child in children.Skip(Math.Max(cover, 0))) {
			Show(child, path + "/" + child.name, depth + 1, x, shown);
		}
	}

	static bool Covers(Transform t, float x) {
		var image = t.GetComponent<Image>();
		var group = t.GetComponent<CanvasGroup>();
		var size = ((RectTransform)t).sizeDelta;
		// Exact x of 0 plus a fully opaque image and group are required, so a filter half-faded or
		// one pixel off covers nothing. The image needs no sprite.
		return t.gameObject.activeSelf && x + t.localPosition.x == 0f && image != null && image.color.a >= 1f
			&& (group == null || group.alpha >= 1f) && size.x >= Width && size.y >= Height;
	}

	static GameObject Screen(string name, Transform parent, params Type[] components) {
		var screen = New(name, parent, components);
		((RectTransform)screen.transform).sizeDelta = new Vector2(Width, Height);
		return screen;
	}

	static GameObject New(string name, Transform parent, params Type[] components) {
		var gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent);
		foreach (var type in components) {
			gameObject.AddComponent(type);
		}
		return gameObject;
	}

	/// <summary>
	/// Fills each empty public field: assets and items get the field's name, scene objects are made
	/// under parent with the component the field asks for (an Image with a blank sprite of the
	/// field's name for a plain GameObject).
	/// </summary>
	static void Fill(object target, Transform parent) {
		// Only public instance fields are filled. Value-type fields are never null, so they are
		// always skipped.
		foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			var type = field.FieldType;
			object value = null;
			if (field.GetValue(target) != null) {
				continue;
			}
			if (type == typeof(Sprite) || type == typeof(AudioClip)) {
				value = Asset(type, field.Name);
			}
			else if (type == typeof(Sprite[])) {
				// Three sprites named after the field with 1, 2 and 3 appended, for example field
				// X gets X1, X2 and X3.
				value = Enumerable.Range(1, 3).Select(i => (Sprite)Asset(type.GetElementType(), field.Name + i)).ToArray();
			}
			else if (type == typeof(ItemDef)) {
				value = new ItemDef { itemName = field.Name };
			}
			else if (type == typeof(GameObject)) {
				value = New(field.Name, parent, typeof(Image));
				((GameObject)value).GetComponent<Image>().sprite = (Sprite)Asset(typeof(Sprite), field.Name);
			}
			else if (type == typeof(RectTransform)) {
				value = New(field.Name, parent).transform;
			}
			else if (typeof(UnityEngine.Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type)) {
				value = New(field.Name, parent).AddComponent(type);
			}
			field.SetValue(target, value);
		}
	}

	static UnityEngine.Object Asset(Type type, string name) {
		// Asset types need a public parameterless constructor.
		var asset = (UnityEngine.Object)Activator.CreateInstance(type);
		asset.name = name;
		return asset;
	}

	static IEnumerable<Transform> Children(Transform t) {
		// Children is a snapshot array, so callers may reparent children while iterating.
		return Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
	}

	static IEnumerable<Transform> All(Transform t) {
		// Pre-order and lazy: each level is snapshotted only when it is reached.
		return new[] { t }.Concat(Children(t).SelectMany(All));
	}
}
