/*
 * Polygon of 2D points used as a button's touch area. It offers an even-odd point-in-polygon test
 * and an in-place rotation around a center.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 다각형 (버튼 터치 영역)
/// </summary>
public class HPolygon
{
	private List<Vector2> m_ltPoints = new List<Vector2>();

	public void addPoint(float a_fX, float a_fY)
	{
		m_ltPoints.Add(new Vector2(a_fX, a_fY));
	}

	public Vector2 getPoint(int a_nIndex)
	{
		return m_ltPoints[a_nIndex];
	}

	public int size()
	{
		return m_ltPoints.Count;
	}

	public void clear()
	{
		m_ltPoints.Clear();
	}

	// 점이 다각형 안에 있는지 (반직선 교차 횟수)
	public bool IsContain(Vector2 a_vtPoint)
	{
		bool bInside = false;
		// j trails i and starts at the last point, so every edge is tested, including
		// last-to-first. Requiring the ys on opposite sides keeps b.y - a.y nonzero. Example:
		// square (0,0),(2,0),(2,2),(0,2) and point (1,1). The edges at x 2 and x 0 cross y 1; only
		// 1 < 2 toggles, so the result is true. With no points the result is false.
		for (int i = 0, j = m_ltPoints.Count - 1; i < m_ltPoints.Count; j = i++)
		{
			Vector2 a = m_ltPoints[i];
			Vector2 b = m_ltPoints[j];
			if ((a.y > a_vtPoint.y) != (b.y > a_vtPoint.y) && a_vtPoint.x < (b.x - a.x) * (a_vtPoint.y - a.y) / (b.y - a.y) + a.x)
			{
				bInside = !bInside;
			}
		}
		return bInside;
	}

	// 중심점 기준으로 a_fDegree 도 회전
	public void Rotate(Vector3 a_vtCenter, float a_fDegree)
	{
		// Degrees become radians; e.g. 90 turns (1,0) about the origin to about (0,1). Only the
		// center's x and y are used.
		double dRad = a_fDegree * System.Math.PI / 180.0;
		float fCos = (float)System.Math.Cos(dRad);
		float fSin = (float)System.Math.Sin(dRad);
		for (int i = 0; i < m_ltPoints.Count; i++)
		{
			float fX = m_ltPoints[i].x - a_vtCenter.x;
			float fY = m_ltPoints[i].y - a_vtCenter.y;
			m_ltPoints[i] = new Vector2(a_vtCenter.x + fX * fCos - fY * fSin, a_vtCenter.y + fX * fSin + fY * fCos);
		}
	}
}
