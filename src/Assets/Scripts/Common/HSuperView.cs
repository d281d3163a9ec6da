/*
 * Keeps two stacks of UI screens, full views and popups, each with its top at index 0. Pushing a
 * view hides the views beneath it. Pushing a popup deactivates the popups beneath it and the top
 * view. Popping reveals and reactivates whatever becomes the top. Views stay deactivated while any
 * popup is stacked, so input goes to the top popup. Each popup gets a sort order that grows by 5
 * per push, and the shared background UIPopupBG.current is kept one order below the top popup. The
 * PushPopup* helpers copy a prefab, fill it in and push it as a popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HSuperView : HView
{
	protected float m_fOffsetX;
	protected float m_fOffsetY;

	public UIPopupBG				PopupBG;
	public UIPopupLoading			PopupLoading;
	public UIPopupAlert				m_objViewPopupAlert;
	public UIPopupInputText			m_objViewPopupInputText;
	public UIPopupPicker			m_objPopupPicker;
	public UIPopupDatePicker		m_objPopupDatePicker;

	protected List<HView>			m_ltViews = new List<HView>();
	protected List<HPopup>			m_ltPopups = new List<HPopup>();
	/// <summary>
	/// Raised by 5 on every PushPopup call and never lowered in this file. The background is placed
	/// at this value minus 1, or plus 1 when asked for the top layer, so it sits between the new
	/// popup and the one below it.
	/// </summary>
	protected int					m_nPopupOrderCur = 10000;
	/// <summary>
	/// Fixed order given to the loading popup after it is pushed, so it sorts above ordinary popups
	/// as long as m_nPopupOrderCur stays below this value.
	/// </summary>
	protected int					m_nPopupOrderLoading = 32765;

	protected bool					m_bActive = true;

	public HSuperView() : base()
	{
		m_ltViews.Clear();
		m_ltPopups.Clear();
	}
	/// <summary>
	/// When activating, only the top popup is turned on, or the top view if no popup is stacked.
	/// When deactivating, both are turned off. GetCurView and GetCurPopup also make their result
	/// visible as a side effect.
	/// </summary>
	public void SetActive(bool a_bActive)
	{
		m_bActive = a_bActive;

		HView curView = GetCurView();
		HView curPopup = GetCurPopup();
		if(a_bActive == true)
		{
			if(curPopup != null)
			{
				curPopup.SetActiveIncludeChildren(true);
			}
			else
			if(curView != null)
			{
				curView.SetActiveIncludeChildren(true);
			}
		}
		else
		{
			if(curView != null)
			{
				curView.SetActiveIncludeChildren(false);
			}
			if(curPopup != null)
			{
				curPopup.SetActiveIncludeChildren(false);
			}
		}
	}
	public bool IsActive() { return m_bActive; }
	/// <summary>
	/// A view already in the stack is ignored, and its position does not change. Every other
	/// stacked view is hidden. The new view is activated only when no popup is stacked, so an open
	/// popup keeps input.
	/// </summary>
	public void PushView(HView a_view)
	{
		if(a_view == null)
		{
			return;
		}

		lock(m_ltViews)
		{
			for(int i = 0; i < m_ltViews.Count; i++)
			{
				HView curView = m_ltViews[i];
				if(curView == a_view)
				{
					return;
				}
			}

			for(int i = 0; i < m_ltViews.Count; i++)
			{
				HView curView = m_ltViews[i];
				curView.SetVisible(false);
			}

			a_view.SetVisible(true);

			if(m_ltPopups.Count > 0)
			{
				a_view.SetActiveIncludeChildren(false);
			}
			else
			{
				a_view.SetActiveIncludeChildren(true);
			}

			m_ltViews.Insert(0, a_view);

			_OnViewChanged(a_view);
			OnViewChanged(a_view);
		}
	}
	public void PushPopup(HPopup a_view)
	{
		if(a_view == null)
		{
			return;
		}
		
		lock(m_ltPopups)
		{
			// The counter is raised before the duplicate check. Pushing a popup that is already
			// stacked still raises the counter and gives that popup the new order, but leaves its
			// place in the stack unchanged.
			m_nPopupOrderCur += 5;
			a_view.PopupOrder = m_nPopupOrderCur;

			for(int i = 0; i < m_ltPopups.Count; i++)
			{
				HPopup curPopup = m_ltPopups[i];
				if(curPopup == a_view)
				{
					return;
				}
			}

			for(int i = 0; i < m_ltPopups.Count; i++)
			{
				HPopup curPopup = m_ltPopups[i];
				curPopup.SetActiveIncludeChildren(false);
			}

			if(m_ltViews.Count > 0)
			{
				m_ltViews[0].SetActiveIncludeChildren(false);
			}
			a_view.SetActiveIncludeChildren(true);

			a_view.SetVisible(true);

			m_ltPopups.Insert(0, a_view);

			_OnPopupVisible(a_view);
			OnPopupVisible(a_view);
		}

		// The background goes one order under the popup just pushed. For example, the first push
		// gives the popup 10005 and the background 10004.
		if(m_ltPopups.Count > 0)
		{
			ShowPopupBG(false);
		}
	}
	/// <summary>
	/// Returns null on an empty stack. Otherwise it also forces the top view visible before
	/// returning it.
	/// </summary>
	public HView GetCurView()
	{
		HView curView = null;

		if(m_ltViews.Count > 0)
		{
			curView = m_ltViews[0];
			curView.SetVisible(true);
		}

		return curView;
	}
	public HPopup GetCurPopup()
	{
		HPopup curPopup = null;

		if(m_ltPopups.Count > 0)
		{
			curPopup = m_ltPopups[0];
			curPopup.SetVisible(true);
		}

		return curPopup;
	}
	/// <summary>
	/// OnCleanMemory runs only when the view is destroyed. The view that becomes the top is shown,
	/// but it is activated only if no popup is stacked.
	/// </summary>
	public void PopView(bool a_bDestroyPopView = true)
	{
		lock(m_ltViews)
		{
			if(m_ltViews.Count > 0)
			{
				HView popView = m_ltViews[0];
				popView.SetVisible(false);
				
				if(a_bDestroyPopView == true)
				{
					Destroy(popView.gameObject);
					OnCleanMemory();
				}

				m_ltViews.RemoveAt(0);
			}
		}

		HView nextView = m_ltViews.Count < 1 ? null : m_ltViews[0];
		if(nextView != null)
		{
			nextView.SetVisible(true);

			if(m_ltPopups.Count > 0)
			{
				nextView.SetActiveIncludeChildren(false);
			}
			else
			{
				nextView.SetActiveIncludeChildren(true);
			}

			_OnViewChanged(nextView);
			OnViewChanged(nextView);
		}
	}
	/// <summary>
	/// Removes the view from any depth, not just the top. If the view is not stacked, List.Remove
	/// does nothing, but the view is still hidden and, by default, destroyed. The current top is
	/// then shown again whether or not it changed.
	/// </summary>
	public void PopView(HView a_view, bool a_bDestroyPopView = true)
	{
		if(a_view == null)
		{
			return;
		}

		lock(m_ltViews)
		{
			m_ltViews.Remove(a_view);
		}

		a_view.SetVisible(false);
		
		if(a_bDestroyPopView == true)
		{
			Destroy(a_view.gameObject);
			OnCleanMemory();
		}

		HView nextView = m_ltViews.Count < 1 ? null : m_ltViews[0];
		if(nextView != null)
		{
			nextView.SetVisible(true);

			if(m_ltPopups.Count > 0)
			{
				nextView.SetActiveIncludeChildren(false);
			}
			else
			{
				nextView.SetActiveIncludeChildren(true);
			}

			_OnViewChanged(nextView);
			OnViewChanged(nextView);
		}
	}
	/// <summary>
	/// OnPopupInvisible runs after the removal, even when the popup object was just destroyed. When
	/// the last popup goes, the background is hidden and the top view is reactivated. Otherwise the
	/// new top popup is activated and the background is moved to its order minus 1. The counter is
	/// not lowered.
	/// </summary>
	public void PopPopup(bool a_bDestroyPopPopup = true)
	{
		lock(m_ltPopups)
		{
			if(m_ltPopups.Count > 0)
			{
				HView popPopup = m_ltPopups[0];
				popPopup.SetVisible(false);

				if(a_bDestroyPopPopup == true)
				{
					Destroy(popPopup.gameObject);
					OnCleanMemory();
				}

				m_ltPopups.RemoveAt(0);
				OnPopupInvisible(popPopup);
			}
		}

		if(m_ltPopups.Count < 1)
		{
			HidePopupBG();

			HView curView = m_ltViews.Count < 1 ? null : m_ltViews[0];
			if(curView != null)
			{
				curView.SetVisible(true);
				curView.SetActiveIncludeChildren(true);
				
				_OnViewChanged(curView);
				OnViewChanged(curView);
			}
		}
		else
		{
			m_ltPopups[0].SetActiveIncludeChildren(true);

			if(UIPopupBG.current != null)
			{
				UIPopupBG.current.PopupOrder = m_ltPopups[0].PopupOrder - 1;
			}
		}
	}
	/// <summary>
	/// Behaves like PopPopup(bool) but can remove a popup from any depth. OnPopupInvisible runs
	/// before the optional destroy.
	/// </summary>
	public void PopPopup(HPopup a_view, bool a_bDestroyPopPopup = true)
	{
		if(a_view == null)
		{
			return;
		}

		lock(m_ltPopups)
		{
			m_ltPopups.Remove(a_view);
		}

		a_view.SetVisible(false);
		OnPopupInvisible(a_view);

		if(a_bDestroyPopPopup == true)
		{
			Destroy(a_view.gameObject);
			OnCleanMemory();
		}

		if(m_ltPopups.Count < 1)
		{
			HidePopupBG();

			HView curView = m_ltViews.Count < 1 ? null : m_ltViews[0];
			if(curView != null)
			{
				curView.SetVisible(true);
				curView.SetActiveIncludeChildren(true);

				_OnViewChanged(curView);
				OnViewChanged(curView);
			}
		}
		else
		{
			m_ltPopups[0].SetActiveIncludeChildren(true);

			if(UIPopupBG.current != null)
			{
				UIPopupBG.current.PopupOrder = m_ltPopups[0].PopupOrder - 1;
			}
		}
	}
	public bool IsSubView(HView a_view)
	{
		lock(m_ltViews)
		{
			for(int i = 0; i < m_ltViews.Count; i++)
			{
				if(m_ltViews[i] == a_view)
				{
					return true;
				}
			}
		}

		return false;
	}
	public bool IsSubPopup(HView a_view)
	{
		lock(m_ltPopups)
		{
			for(int i = 0; i < m_ltPopups.Count; i++)
			{
				if(m_ltPopups[i] == a_view)
				{
					return true;
				}
			}
		}

		return false;
	}
	public int GetViewCount()
	{
		return m_ltViews.Count;
	}
	public int GetPopupCount()
	{
		return m_ltPopups.Count;
	}
	/// <summary>
	/// Unlike PopView, OnCleanMemory runs once after the loop, and it runs even when nothing is
	/// destroyed.
	/// </summary>
	public void PopViewAll(bool a_bDestroyPopView = true)
	{
		lock(m_ltViews)
		{
			for(int i = 0; i < m_ltViews.Count; i++)
			{
				HView popView = m_ltViews[i];
				popView.SetVisible(false);

				if(a_bDestroyPopView == true)
				{
					Destroy(popView.gameObject);
				}
			}

			m_ltViews.Clear();
		}

		OnCleanMemory();
	}
	public void PopPopupAll(bool a_bDestroyPopPopup = true)
	{
		lock(m_ltPopups)
		{
			for(int i = 0; i < m_ltPopups.Count; i++)
			{
				HPopup popPopup = m_ltPopups[i];
				popPopup.SetVisible(false);
				OnPopupInvisible(popPopup);

				if(a_bDestroyPopPopup == true)
				{
					Destroy(popPopup.gameObject);
				}
			}
			
			m_ltPopups.Clear();
		}

		// Only the top view is reactivated here. The background is left as it is.
		if(m_ltViews.Count > 0)
		{
			m_ltViews[0].SetActiveIncludeChildren(true);
		}

		OnCleanMemory();
	}
	/// <summary>
	/// Popups are cleared first, so the top view is briefly reactivated before the view stack is
	/// cleared. The one flag controls destruction for both stacks.
	/// </summary>
	public void PopAll(bool a_bDestroyPopPopup = true)
	{
		PopPopupAll(a_bDestroyPopPopup);
		PopViewAll(a_bDestroyPopPopup);
	}
	void _OnViewChanged(HView a_curView)
	{

	}
	void _OnPopupVisible(HView a_curView)
	{

	}
	protected virtual void OnCleanMemory()
	{

	}
	protected virtual void OnViewChanged(HView a_curView)
	{

	}
	protected virtual void OnPopupVisible(HView a_curView)
	{
		a_curView.OnViewVisible();
	}
	protected virtual void OnPopupInvisible(HView a_curView)
	{
		a_curView.OnViewInvisible();
	}
	/// <summary>
	/// The background is created from the PopupBG prefab on first use and stored in the static
	/// UIPopupBG.current, so every instance shares one background. Passing true puts it one order
	/// above the current popup order instead of below it.
	/// </summary>
	public void ShowPopupBG(bool a_bTopLayer = false)
	{
		if(UIPopupBG.current == null)
		{
			UIPopupBG.current = (UIPopupBG)Instantiate(PopupBG);
		}

		UIPopupBG.current.PopupOrder = a_bTopLayer == false ? m_nPopupOrderCur - 1 : m_nPopupOrderCur + 1;

		UIPopupBG.current.gameObject.SetActive(true);
	}
	public void HidePopupBG()
	{
		if(UIPopupBG.current == null)
		{
			return;
		}

		UIPopupBG.current.gameObject.SetActive(false);
	}
	/// <summary>
	/// If the loading popup already exists, it is first popped without being destroyed, so the push
	/// after it moves it to the top of the stack. PushPopup gives it an ordinary order and places
	/// the background at counter minus 1. The order is then overwritten with m_nPopupOrderLoading.
	/// </summary>
	public void ShowPopupLoading(bool a_bAllowBackBtn = true)
	{
		if(UIPopupLoading.current == null)
		{
			UIPopupLoading.current = (UIPopupLoading)Instantiate(PopupLoading);
		}
		else
		{
			PopPopup(UIPopupLoading.current, false);
		}

		UIPopupLoading.current.AllowBackBtn = a_bAllowBackBtn;

		PushPopup(UIPopupLoading.current);
		UIPopupLoading.current.PopupOrder = m_nPopupOrderLoading;
	}
	/// <summary>
	/// The instance is kept, not destroyed, so ShowPopupLoading can reuse it.
	/// </summary>
	public void HidePopupLoading()
	{
		if(UIPopupLoading.current == null)
		{
			return;
		}

		PopPopup(UIPopupLoading.current, false);
	}
	/// <summary>
	/// Each call makes a new copy of the prefab. That copy is destroyed by the default PopPopup
	/// calls.
	/// </summary>
	public void PushPopupAlert(string a_strMessage, UIPopupAlert.CallbackFunc a_cb = null, string a_strTextOK = "확인", string a_strTextCancel = "", object a_objArg = null)
	{
		UIPopupAlert objViewPopupAlert = null;
		objViewPopupAlert = (UIPopupAlert)Instantiate(m_objViewPopupAlert);
		objViewPopupAlert.AlertMessage = a_strMessage;
		objViewPopupAlert.Callback = a_cb;
		objViewPopupAlert.ButtonTextOK = a_strTextOK;
		objViewPopupAlert.ButtonTextCancel = a_strTextCancel;
		objViewPopupAlert.ObjArg = a_objArg;
		PushPopup(objViewPopupAlert);
	}
	public void PushPopupInputText(string a_strMessage, UIPopupInputText.CallbackFuncInputText a_cb = null, string a_strTextOK = "확인", string a_strTextCancel = "취소")
	{
		UIPopupInputText objViewPopupInputText = null;
		objViewPopupInputText = (UIPopupInputText)Instantiate(m_objViewPopupInputText);
		objViewPopupInputText.AlertMessage = a_strMessage;
		objViewPopupInputText.Callback = a_cb;
		objViewPopupInputText.ButtonTextOK = a_strTextOK;
		objViewPopupInputText.ButtonTextCancel = a_strTextCancel;
		PushPopup(objViewPopupInputText);
	}
	public void PushPopupPicker(string a_strMessage, List<PopupPickerItem> a_ltPickerItems, bool a_bAllowMultiSelect = false, UIPopupPicker.CallbackFuncPicker a_cb = null)
	{
		UIPopupPicker objViewPopupPicker = null;
		objViewPopupPicker = (UIPopupPicker)Instantiate(m_objPopupPicker);
		objViewPopupPicker.AlertMessage = a_strMessage;
		objViewPopupPicker.Callback = a_cb;
		objViewPopupPicker.ltPickerItems = a_ltPickerItems;
		objViewPopupPicker.AllowMultiSelect = a_bAllowMultiSelect;
		PushPopup(objViewPopupPicker);
	}
	public void PushPopupDatePicker(System.DateTime a_dateTimeSelected, UIPopupDatePicker.CallbackFuncDatePicker a_cb = null)
	{
		UIPopupDatePicker objPopupDatePicker = null;
		objPopupDatePicker = (UIPopupDatePicker)Instantiate(m_objPopupDatePicker);
		objPopupDatePicker.SelectedDateTime = a_dateTimeSelected;
		objPopupDatePicker.Callback = a_cb;
		PushPopup(objPopupDatePicker);
	}
}
