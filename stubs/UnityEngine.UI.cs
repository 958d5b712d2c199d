// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events). Not Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
		public bool interactable = true;

		/// <summary>A copied button gets its own empty onClick.</summary>
		internal override Component CopyTo(GameObject copy) {
			var button = (Button)base.CopyTo(copy);
			button.onClick = new UnityEvent();
			return button;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>A listener's exception is logged and the others still run.</summary>
		public void Invoke() {
			foreach (var listener in listeners.ToArray()) {
				try {
					listener();
				}
				catch (Exception e) {
					Host.LogException(e);
				}
			}
		}
	}
}
