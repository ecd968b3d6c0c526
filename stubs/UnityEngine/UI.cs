// Stand-in for the Unity engine: the UI components (UnityEngine.UI), UnityEvent (UnityEngine.Events) and the UnityEngine.Networking namespace; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void RemoveAllListeners() { m_Listeners.Clear(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_Listeners.Add(call); }

		public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }

		public void Invoke()
		{
			foreach (UnityAction a in m_Listeners.ToArray()) a();
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>Listeners added at run time are not part of a prefab: a copy starts with none.</summary>
		internal override void EngineClone(Component pOriginal, Func<Object, Object> pRemap)
		{
			base.EngineClone(pOriginal, pRemap);
			m_OnClick = new ButtonClickedEvent();
		}
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}
}

namespace UnityEngine.Networking
{
	// The namespace has to exist (a script names it in a using); no type of it is used.
	internal static class NetworkingNamespace
	{
	}
}
