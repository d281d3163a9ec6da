// Stand-in for the Unity engine: UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events and TMPro (values kept, nothing drawn).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		// 씬(프리팹)에 연결된 리스너: 시작 코드가 연결하고, Instantiate 가 사본으로 옮긴다
		internal List<Delegate> m_ltPersistent = new List<Delegate>();

		public int GetPersistentEventCount()
		{
			return m_ltPersistent.Count;
		}

		internal UnityEventBase CopyPersistent(Func<object, object> remap)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (Delegate d in m_ltPersistent)
				copy.m_ltPersistent.Add(d.Target == null ? d : Delegate.CreateDelegate(d.GetType(), remap(d.Target), d.Method));
			return copy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> m_ltCalls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_ltCalls.Add(call);
		}

		// what the scene's inspector wiring held
		public void AddPersistentListener(UnityAction call)
		{
			m_ltPersistent.Add(call);
		}

		public void RemoveAllListeners()
		{
			m_ltCalls.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction call in m_ltPersistent.ToArray())
				call();
			foreach (UnityAction call in m_ltCalls.ToArray())
				call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> m_ltCalls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_ltCalls.Add(call);
		}

		// the inspector's call of a method without the value
		public void AddPersistentListener(UnityAction call)
		{
			m_ltPersistent.Add(call);
		}

		public void RemoveAllListeners()
		{
			m_ltCalls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction call in m_ltPersistent.ToArray())
				call();
			foreach (UnityAction<T0> call in m_ltCalls.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;

		public EventSystem()
		{
			s_current = this;
		}

		public static EventSystem current
		{
			get { return s_current; }
			set { s_current = value; }
		}

		public GameObject currentSelectedGameObject
		{
			// This is always null in this stub, since nothing is ever selected, while Unity
			// returns the object that has focus.
			get { return null; }
		}

		public bool IsPointerOverGameObject()
		{
			// This is always false in this stub, so pointer input is never treated as landing on
			// UI, while Unity hit-tests the pointer against raycast targets.
			return false;
		}
	}

	public class PointerEventData
	{
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_color = Color.white;

		public virtual Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		public virtual void SetNativeSize()
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string m_strText = "";
		int m_nFontSize = 14;

		public virtual string text
		{
			get { return m_strText; }
			set { m_strText = value; }
		}

		public int fontSize
		{
			get { return m_nFontSize; }
			set { m_nFontSize = value; }
		}
	}

	public class Image : MaskableGraphic
	{
		Sprite m_sprite;
		float m_fFillAmount = 1f;
		bool m_bPreserveAspect;

		public Sprite sprite
		{
			get { return m_sprite; }
			set { m_sprite = value; }
		}

		public float fillAmount
		{
			get { return m_fFillAmount; }
			set { m_fFillAmount = Mathf.Clamp01(value); }
		}

		public bool preserveAspect
		{
			get { return m_bPreserveAspect; }
			set { m_bPreserveAspect = value; }
		}

		// 스프라이트 크기로
		public override void SetNativeSize()
		{
			// This uses the whole texture's size, whereas Unity sizes from the sprite's own rect,
			// which can be a part of an atlas texture.
			if (m_sprite != null && m_sprite.texture != null)
				((RectTransform)transform).sizeDelta = new Vector2(m_sprite.texture.width, m_sprite.texture.height);
		}
	}

	public class Selectable : UIBehaviour
	{
		bool m_bInteractable = true;
		Image m_image;

		// 대상 그래픽: 없으면 같은 오브젝트의 Image
		public Image image
		{
			get
			{
				if (m_image == null)
					m_image = GetComponent<Image>();
				return m_image;
			}
			set { m_image = value; }
		}

		public bool interactable
		{
			get { return m_bInteractable; }
			set { m_bInteractable = value; }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent m_onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_onClick; }
			set { m_onClick = value; }
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		float m_fValue;
		SliderEvent m_onValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_onValueChanged; }
			set { m_onValueChanged = value; }
		}

		// 0..1 (기본 minValue/maxValue), 바뀌면 onValueChanged
		public virtual float value
		{
			get { return m_fValue; }
			set
			{
				float fNew = Mathf.Clamp01(value);
				if (fNew == m_fValue)
					return;
				m_fValue = fNew;
				m_onValueChanged.Invoke(fNew);
			}
		}
	}

	public class InputField : Selectable
	{
		string m_strText = "";

		public string text
		{
			get { return m_strText; }
			set { m_strText = value ?? ""; }
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		Vector2 m_vNormalizedPosition = Vector2.zero;
		ScrollRectEvent m_onValueChanged = new ScrollRectEvent();

		public RectTransform content;

		public ScrollRectEvent onValueChanged
		{
			get { return m_onValueChanged; }
			set { m_onValueChanged = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_vNormalizedPosition; }
			set
			{
				if (value == m_vNormalizedPosition)
					return;
				m_vNormalizedPosition = value;
				m_onValueChanged.Invoke(value);
			}
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		float m_fMatchWidthOrHeight;

		public float matchWidthOrHeight
		{
			get { return m_fMatchWidthOrHeight; }
			set { m_fMatchWidthOrHeight = value; }
		}
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained = 0,
			MinSize = 1,
			PreferredSize = 2
		}

		FitMode m_horizontalFit;

		public FitMode horizontalFit
		{
			get { return m_horizontalFit; }
			set { m_horizontalFit = value; }
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		RectOffset m_padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_padding; }
			set { m_padding = value; }
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}

namespace TMPro
{
	public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		string m_strText = "";
		Material m_fontSharedMaterial;

		public virtual string text
		{
			get { return m_strText; }
			set { m_strText = value; }
		}

		// 폰트 재질은 항상 있다
		public virtual Material fontSharedMaterial
		{
			get
			{
				if (m_fontSharedMaterial == null)
					m_fontSharedMaterial = new Material();
				return m_fontSharedMaterial;
			}
			set { m_fontSharedMaterial = value; }
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
