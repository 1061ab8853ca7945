// Stand-in for UnityEngine.AsyncOperation: an operation the game polls across frames.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool m_Done;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
	}
}
