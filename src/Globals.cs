using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the screens.
/// </summary>
public static class Globals {
	public static void SetAlpha(Image image, float alpha) {
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}

	/// <summary>
	/// Shows the filter and a copy of the panel under parent; the panel's button closes both.
	/// </summary>
	public static void ShowSettingPanel(GameObject prefab, RectTransform parent, GameObject alphaFilter) {
		alphaFilter.SetActive(true);
		var panel = Object.Instantiate(prefab);
		panel.transform.SetParent(parent);
		panel.GetComponentsInChildren<Button>().First().onClick.AddListener(() => {
			Object.Destroy(panel);
			alphaFilter.SetActive(false);
		});
	}
}
