/*
 * Gives the ratio of the current screen size to the development resolution, which starts from
 * DataManager's values and can be replaced; for example, a width of 1080 against 720 gives 1.5.
 */
using UnityEngine;

/// <summary>
/// 개발 기준 해상도 대비 화면 배율
/// </summary>
public static class HScreen
{
	private static float m_fDevWidth = DataManager.fDevScreenWidth;
	private static float m_fDevHeight = DataManager.fDevScreenHeight;

	public static void SetDevScreenSize(int a_nWidth, int a_nHeight)
	{
		m_fDevWidth = a_nWidth;
		m_fDevHeight = a_nHeight;
	}

	public static float GetScaleX()
	{
		return Screen.width / m_fDevWidth;
	}

	public static float GetScaleY()
	{
		return Screen.height / m_fDevHeight;
	}
}
