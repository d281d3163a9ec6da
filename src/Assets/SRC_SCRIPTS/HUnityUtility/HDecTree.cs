/*
 * Keeps objects under integer keys behind one lock so Set, Get and Clear can be called from
 * several threads; Set overwrites an existing key, and Get returns null when the key is absent.
 */
using System.Collections.Generic;

/// <summary>
/// 정수 키로 찾는 저장소
/// </summary>
public class HDecTree
{
	private Dictionary<int, object> m_dicItems = new Dictionary<int, object>();

	public void Set(object a_objValue, int a_nKey)
	{
		lock (m_dicItems)
		{
			m_dicItems[a_nKey] = a_objValue;
		}
	}

	public object Get(int a_nKey)
	{
		object objValue = null;
		lock (m_dicItems)
		{
			m_dicItems.TryGetValue(a_nKey, out objValue);
		}
		return objValue;
	}

	public void Clear()
	{
		lock (m_dicItems)
		{
			m_dicItems.Clear();
		}
	}
}
