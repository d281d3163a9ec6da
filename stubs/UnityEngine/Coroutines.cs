// Stand-in for the Unity engine: Coroutine and the yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal float m_fWaitUntil;
		internal int m_nFrame;
		internal bool m_bDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;

		public WaitForSeconds(float seconds)
		{
			m_fSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Unity 와 같이: MoveNext 가 keepWaiting 을 돌려준다
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	// 하위 클래스가 isDone / progress 를 정한다
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone
		{
			get { return true; }
		}

		public virtual float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}
}
