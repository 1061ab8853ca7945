// Stand-in for Cinemachine's virtual cameras: they hold their targets, priority and settings; no camera moves.
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineVirtualCamera : MonoBehaviour
	{
		[SerializeField] Transform m_Follow;
		[SerializeField] Transform m_LookAt;
		[SerializeField] int m_Priority = 10;

		public Transform Follow { get => m_Follow; set => m_Follow = value; }
		public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
		public int Priority { get => m_Priority; set => m_Priority = value; }

		// The pipeline components sit on this camera's object or a child of it.
		public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
	}

	public class CinemachineComponentBase : MonoBehaviour { }

	public class CinemachineTransposer : CinemachineComponentBase
	{
		public Vector3 m_FollowOffset = new Vector3(0, 0, -10);
	}

	public class CinemachineComposer : CinemachineComponentBase
	{
		public float m_ScreenY = 0.5f;
	}
}
