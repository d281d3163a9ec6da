/*
 * Shows one ending illustration, picked by EndingIndex from novelSerialItem's story data. Awake
 * registers the popup as current and wires the close button. Start then loads the sprite, so the
 * caller must set novelSerialItem and EndingIndex before Start runs. Closing pops the popup and
 * then runs Callback, if one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class VzUIPopupEnding : HPopup {
	public static VzUIPopupEnding current = null;

	public delegate void CallbackFunc();

	public VzNovelSerialItem novelSerialItem = null;
	public int EndingIndex = 0;
	public CallbackFunc Callback = null;

	public Image m_imgIllust;
	public Button m_btnClose;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		current = this;

		InitCanvas();

		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		// 해피엔딩 일러스트
		m_imgIllust.sprite = ResManager.shared().LoadSprite(novelSerialItem.storyData.ENDING_ILLUST_URL[EndingIndex].strResName).sprite;
	}

	void OnDestroy()
	{
		// Clears current only while it still points here, so a popup that registered later keeps
		// its reference.
		if (current == this)
		{
			current = null;
		}
	}

	public override bool OnBtnEscape()
	{
		OnBtnClose();
		return false;
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);

		if (Callback != null)
		{
			Callback();
		}
	}
}
