/*
 * Schedules callbacks to run on Unity's main thread after a delay or a number of frames, on
 * thread-pool threads, or as repeating timers. Init creates a hidden GameObject whose Update calls
 * OnUpdate each frame; without it, nothing queued in m_ltProcs ever runs. AddProc builds a
 * ProcItem and queues it, except for an undelayed, non-repeating thread item, which goes straight
 * to the pool. OnUpdate, under m_objLock, splits the queue into items due now and items still
 * waiting, then invokes the due ones outside the lock so callbacks may schedule or clear work.
 * ClearProc cancels by name through the shared bCleared flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// 메인 스레드 / 작업 스레드 / 타이머 실행 관리자
/// 예약된 항목은 엔진 프레임마다(숨은 오브젝트의 Update) 처리합니다.
/// </summary>
public static class HProcManager
{
	public delegate void CallbackFunc();
	public delegate void CallbackFuncArg(object a_objArg);

	private class ProcItem
	{
		public CallbackFunc cb = null;
		public CallbackFuncArg cbArg = null;
		public object objArg = null;
		public float fDelay = 0f;
		public float fRunTime = -1f;	// 처음 처리될 때 정함
		/// <summary>
		/// Decremented once per OnUpdate; while it is above zero, the time check is skipped.
		/// </summary>
		public int nWaitFrame = 0;
		public bool bRepeat = false;
		public bool bThread = false;
		/// <summary>
		/// Lets ClearProc cancel an item that has already been moved to this frame's run list.
		/// </summary>
		public bool bCleared = false;
		public string strProcName = "none";
	}

	// 프레임마다 예약 항목을 실행하는 숨은 오브젝트
	private class HProcDriver : MonoBehaviour
	{
		void Update()
		{
			HProcManager.OnUpdate();
		}
	}

	private static object m_objLock = new object();
	private static List<ProcItem> m_ltProcs = new List<ProcItem>();
	private static List<ProcItem> m_ltRunning = new List<ProcItem>();
	private static HProcDriver m_driver = null;

	public static void Init()
	{
		if (m_driver)
		{
			return;
		}

		// 이전 장면의 오브젝트가 파괴되었으면 그 장면의 예약도 버림
		if ((object)m_driver != null)
		{
			// The (object) cast bypasses Unity's null overload, so this is reached only when an
			// earlier driver was destroyed, not on the first call.
			lock (m_objLock)
			{
				m_ltProcs.Clear();
			}
		}

		// The object is not kept across scene loads, so after a scene change Init must be called
		// again before queued work resumes.
		GameObject obj = new GameObject();
		obj.name = "HProcManager";
		m_driver = (HProcDriver)obj.AddComponent(typeof(HProcDriver));
	}

	public static void InitThread()
	{
		// 작업 스레드는 ThreadPool 을 사용 (threadIndex 는 구분하지 않음)
	}

	// a_nReserved : 호출부는 항상 0
	public static void RunOnMainThread(CallbackFunc a_cb, float a_fDelay = 0f, int a_nReserved = 0, string a_strProcName = "none")
	{
		// Even with delay 0, the callback runs on the next OnUpdate, not immediately, even when
		// called from the main thread.
		AddProc(a_cb, null, null, a_fDelay, 0, false, false, a_strProcName);
	}

	public static void RunOnMainThread(CallbackFuncArg a_cb, object a_objArg, float a_fDelay = 0f, int a_nReserved = 0, string a_strProcName = "none")
	{
		AddProc(null, a_cb, a_objArg, a_fDelay, 0, false, false, a_strProcName);
	}

	public static void RunNextFrameOnMainThread(CallbackFunc a_cb, string a_strProcName = "none", int a_nFrames = 1)
	{
		// With a_nFrames 1, the first OnUpdate that sees the item only decrements the count to 0,
		// and the callback runs on the following one.
		AddProc(a_cb, null, null, 0f, a_nFrames, false, false, a_strProcName);
	}

	public static void RunNextFrameOnMainThread(CallbackFuncArg a_cb, object a_objArg)
	{
		AddProc(null, a_cb, a_objArg, 0f, 1, false, false, "none");
	}

	public static void RunInThread(CallbackFunc a_cb, float a_fDelay = 0f, int a_nReserved = 0, string a_strProcName = "none")
	{
		AddProc(a_cb, null, null, a_fDelay, 0, false, true, a_strProcName);
	}

	public static void RunInThread(CallbackFuncArg a_cb, object a_objArg, float a_fDelay = 0f, int a_nReserved = 0, string a_strProcName = "none", int a_nThreadIndex = 0)
	{
		AddProc(null, a_cb, a_objArg, a_fDelay, 0, false, true, a_strProcName);
	}

	// a_fInterval 초 후 실행 (a_bRepeat 이면 a_fInterval 마다 반복, ClearProc 으로 중지)
	public static void RunTimer(CallbackFunc a_cb, float a_fInterval, bool a_bOnMainThread, bool a_bRepeat, string a_strProcName)
	{
		// Any repeating timer, or a thread timer with a positive interval, goes through the frame
		// queue, so its timing has frame resolution; each firing of a thread timer is handed to
		// the pool.
		AddProc(a_cb, null, null, a_fInterval, 0, a_bRepeat, !a_bOnMainThread, a_strProcName);
	}

	// 아직 실행되지 않은 같은 이름의 항목(반복 타이머 포함)을 취소
	public static void ClearProc(string a_strProcName)
	{
		lock (m_objLock)
		{
			// Walks backwards so RemoveAt does not shift items that have not been visited yet.
			for (int i = m_ltProcs.Count - 1; i >= 0; i--)
			{
				if (m_ltProcs[i].strProcName == a_strProcName)
				{
					m_ltProcs[i].bCleared = true;
					m_ltProcs.RemoveAt(i);
				}
			}
			// Items here are already out of m_ltProcs, so only the flag can stop them; OnUpdate
			// checks it just before each call.
			for (int i = 0; i < m_ltRunning.Count; i++)
			{
				if (m_ltRunning[i].strProcName == a_strProcName)
				{
					m_ltRunning[i].bCleared = true;
				}
			}
		}
	}

	private static void AddProc(CallbackFunc a_cb, CallbackFuncArg a_cbArg, object a_objArg, float a_fDelay, int a_nWaitFrame, bool a_bRepeat, bool a_bThread, string a_strProcName)
	{
		ProcItem item = new ProcItem()
		{
			cb = a_cb,
			cbArg = a_cbArg,
			objArg = a_objArg,
			fDelay = a_fDelay,
			nWaitFrame = a_nWaitFrame,
			bRepeat = a_bRepeat,
			bThread = a_bThread,
			strProcName = a_strProcName
		};

		// Only immediate one-shot thread work bypasses the queue.
		if (a_bThread && a_fDelay <= 0f && !a_bRepeat)
		{
			RunInPool(item);
			return;
		}

		lock (m_objLock)
		{
			m_ltProcs.Add(item);
		}
	}

	private static void OnUpdate()
	{
		// realtimeSinceStartup ignores Time.timeScale, so delays count real seconds even while the
		// game is paused.
		float fNow = Time.realtimeSinceStartup;
		List<ProcItem> ltRun = new List<ProcItem>();

		lock (m_objLock)
		{
			// The waiting list replaces m_ltProcs wholesale, so AddProc calls made by the
			// callbacks below land in the new list.
			List<ProcItem> ltWait = new List<ProcItem>();
			for (int i = 0; i < m_ltProcs.Count; i++)
			{
				ProcItem item = m_ltProcs[i];
				if (item.fRunTime < 0f)
				{
					// Example: fDelay 1.5 first seen at time 10.0 gives fRunTime 11.5, and the
					// item runs on the first frame at or after 11.5.
					item.fRunTime = fNow + item.fDelay;
				}

				if (item.nWaitFrame > 0)
				{
					item.nWaitFrame--;
					ltWait.Add(item);
				}
				else if (item.fRunTime <= fNow)
				{
					ltRun.Add(item);
					if (item.bRepeat)
					{
						// Re-armed from the current frame time, not the scheduled one: interval
						// 1.0 fired at 11.52 next runs at 12.52 or later.
						item.fRunTime = fNow + item.fDelay;
						ltWait.Add(item);
					}
				}
				else
				{
					ltWait.Add(item);
				}
			}
			m_ltProcs = ltWait;
			m_ltRunning = ltRun;
		}

		for (int i = 0; i < ltRun.Count; i++)
		{
			// This also skips items cleared by an earlier callback in this same loop.
			if (ltRun[i].bCleared)
			{
				continue;
			}

			if (ltRun[i].bThread)
			{
				RunInPool(ltRun[i]);
			}
			else
			{
				Call(ltRun[i]);
			}
		}

		lock (m_objLock)
		{
			// Reset so that later ClearProc calls do not flag items that have already run.
			m_ltRunning = new List<ProcItem>();
		}
	}

	private static void RunInPool(ProcItem a_item)
	{
		// Call catches exceptions, so a failing job is logged instead of escaping on the pool
		// thread.
		ThreadPool.QueueUserWorkItem(delegate(object a_obj) { Call(a_item); });
	}

	private static void Call(ProcItem a_item)
	{
		try
		{
			// cb takes precedence; an item with neither delegate does nothing.
			if (a_item.cb != null)
			{
				a_item.cb();
			}
			else if (a_item.cbArg != null)
			{
				a_item.cbArg(a_item.objArg);
			}
		}
		catch (System.Exception e)
		{
			Debug.Log("HProcManager [" + a_item.strProcName + "] " + e.ToString());
		}
	}
}
