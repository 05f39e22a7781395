// Stand-in for Unity's UI, events and event system: state only, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }
	}

	public class Sprite : Object { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		/// <summary>
		/// Always an instance in this stub, while Unity gives null until a scene holds an
		/// EventSystem.
		/// </summary>
		public static EventSystem current { get; internal set; } = new EventSystem();
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		// The fade is not drawn: the renderer takes the alpha that the fade ends at.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { GetComponent<CanvasRenderer>().SetAlpha(alpha); }
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Filled = 3 }
		public enum FillMethod { Horizontal, Radial360 = 4 }
		public Sprite sprite;
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1f;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public struct ColorBlock
	{
		public Color pressedColor;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { pressedColor = new Color(0.78f, 0.78f, 0.78f) };
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;
		public bool isOn {
			get { return on; }
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		float current;
		public float value {
			get { return current; }
			set {
				float v = Math.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
		public float normalizedValue {
			get { return maxValue == minValue ? 0 : (current - minValue) / (maxValue - minValue); }
			set { this.value = minValue + value * (maxValue - minValue); }
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}

namespace UnityEngine.Networking
{
	// Only named by `using` in src/.
	internal class NetworkingNamespace { }
}
