// Stand-in for Unity's MonoBehaviour: coroutines and Invoke run by the stand-in's frame loop (Engine).
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken;
		internal bool m_bStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, 0);
			return m == null ? null : Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_pOwner;
		internal IEnumerator m_pRoutine;
		internal object m_pWait;
		internal Coroutine m_pChild;
		internal bool m_bDone;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
