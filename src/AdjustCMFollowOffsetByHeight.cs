/*
 * Each late frame, the followed target's world height is turned into a 0–1 fraction between
 * minHeight and maxHeight. That fraction blends the virtual camera's transposer follow offset and
 * its composer screen Y between their min and max settings.
 */
using UnityEngine;

[RequireComponent(typeof(Cinemachine.CinemachineVirtualCamera))]
public class AdjustCMFollowOffsetByHeight: MonoBehaviour
{
	public float minHeight;
	public float maxHeight = 5f;

	public Vector3 minOffset;
	public Vector3 maxOffset;

	public float minScreenY = 0.5f;
	public float maxScreenY = 0.5f;

	private Cinemachine.CinemachineVirtualCamera _cam;

	private void Start()
	{
		_cam = GetComponent<Cinemachine.CinemachineVirtualCamera>();
	}

	private void LateUpdate()
	{
		var target = _cam.Follow;
		var transposer = _cam.GetCinemachineComponent<Cinemachine.CinemachineTransposer>();
		var composer = _cam.GetCinemachineComponent<Cinemachine.CinemachineComposer>();

		if (target == null)
			return;

		// InverseLerp clamps, so with minHeight 0 and maxHeight 5 a target at y 2.5 gives 0.5, and
		// anything above 5 stays at 1.
		float percent = Mathf.InverseLerp(minHeight, maxHeight, target.position.y);

		if (transposer != null)
			transposer.m_FollowOffset = Vector3.Lerp(minOffset, maxOffset, percent);

		if (composer != null)
			composer.m_ScreenY = Mathf.Lerp(minScreenY, maxScreenY, percent);
	}
}
