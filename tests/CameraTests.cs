/*
 * Tests the camera scripts on Cinemachine virtual cameras, reading which are live from each
 * camera's enabled flag. Enter moves a body far off and back on separate frames so a trigger sees
 * it arrive; Zone gives a component a cubic trigger box. The tests cover CameraLayout retargeting
 * cameras when a ragdoll spawns, triggers switching cameras, follow offset and screen Y set by
 * target height, and SafeCameraHandler's five cameras.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

public class CameraTests : Scene
{
	static CinemachineVirtualCamera Cam(string name) { return Add<CinemachineVirtualCamera>(name); }
	static string Live(params CinemachineVirtualCamera[] cams) { return string.Join(",", cams.Where(c => c.enabled).Select(c => c.name)); }

	static Transform Body(string name, Transform parent = null)
	{
		Transform t = new GameObject(name).transform;
		t.SetParent(parent);
		return t;
	}

	static void Enter(Transform body, float x)
	{
		// x 1000 lies outside every zone these tests make, the largest being 100 wide.
		body.position = new Vector3(1000f, 0f, 0f);
		Engine.Frame();
		body.position = new Vector3(x, 0f, 0f);
		Engine.Frame();
	}

	static void Zone(Component on, float size)
	{
		BoxCollider zone = on.gameObject.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = Vector3.one * size;
	}

	[Fact]
	public void LayoutWatchesTheSpawnedRagdollAndATriggerSwitchesToItsCamera()
	{
		CameraLayout layout = Add<CameraLayout>("Layout");
		CinemachineVirtualCamera main = Cam("Main"), side = Cam("Side"), top = Cam("Top");
		layout.primaryCamera = main;
		layout.secondaryCameras = new[] { side, top };
		layout.setPrimaryToLookAt = true;
		CameraTransitionTrigger alley = Add<CameraTransitionTrigger>("Alley");
		alley.secondCam = side;
		Zone(alley, 4f);
		// Carl holds Hips, which holds Root; the cameras are expected to target Root, two levels
		// down.
		Transform carl = Body("Carl"), root = Body("Root", Body("Hips", carl));
		carl.gameObject.AddComponent<BoxCollider>();
		carl.position = new Vector3(1000f, 0f, 0f);
		Engine.Frame();
		Assert.Equal("Main", Live(main, side, top));

		// The spawn message retargets side's Follow and top's and main's LookAt to the ragdoll's
		// Root.
		Dispatcher.Dispatch(Dispatcher.Messages.RAGDOLL_SPAWNED, carl.gameObject);
		Assert.True(side.Follow == root && top.LookAt == root && main.LookAt == root);
		Enter(carl, 0f);
		Assert.Equal("Main,Side", Live(main, side, top));

		// A body with no Hips or Root is itself the target, and side goes off again, leaving Main.
		Transform plain = Body("Plain");
		Dispatcher.Dispatch(Dispatcher.Messages.RAGDOLL_SPAWNED, plain.gameObject);
		Assert.Equal("Main", Live(main, side, top));
		Assert.Same(plain, side.Follow);
		// While the layout is disabled a spawn message changes no target.
		layout.enabled = false;
		Dispatcher.Dispatch(Dispatcher.Messages.RAGDOLL_SPAWNED, carl.gameObject);
		Assert.Same(plain, side.LookAt);
	}

	[Fact]
	public void PickyTriggerEnablesTheCameraOfTheNearestMarkerInItsOwnRange()
	{
		PickyCameraTransitionTrigger picky = Add<PickyCameraTransitionTrigger>("Picky");
		Zone(picky, 100f);
		CinemachineVirtualCamera left = Cam("Left"), right = Cam("Right"), center = Cam("Center");
		picky.leftCam = left;
		picky.rightCam = right;
		picky.centerCam = center;
		Add<PickyCameraInfluencer>("Narrow").transform.position = new Vector3(10f, 0f, 0f);
		PickyCameraInfluencer wide = Add<PickyCameraInfluencer>("Wide");
		wide.transform.position = new Vector3(16f, 0f, 0f);
		wide.border = 5f;
		Transform carl = Body("Carl");
		carl.gameObject.AddComponent<BoxCollider>();

		// At 12 the nearest marker is Narrow at 10, 2 away with Carl on its right; at 13 the
		// expected Left fits Wide at 16, 3 away on his left, so Narrow's range must fall short of
		// 3; at 30 Wide's border of 5 is 14 short, so Center.
		Enter(carl, 12f);
		Assert.Equal("Right", Live(left, right, center));
		Enter(carl, 13f);
		Assert.Equal("Left", Live(left, right, center));
		Enter(carl, 30f);
		Assert.Equal("Center", Live(left, right, center));
	}

	[Fact]
	public void FollowOffsetAndScreenYFollowTheTargetHeight()
	{
		CinemachineVirtualCamera cam = Cam("Follow");
		CinemachineTransposer transposer = cam.gameObject.AddComponent<CinemachineTransposer>();
		CinemachineComposer composer = cam.gameObject.AddComponent<CinemachineComposer>();
		AdjustCMFollowOffsetByHeight adjust = cam.gameObject.AddComponent<AdjustCMFollowOffsetByHeight>();
		adjust.minOffset = new Vector3(0f, 2f, -10f);
		adjust.maxOffset = new Vector3(0f, 12f, -20f);
		adjust.minScreenY = 0.2f;
		adjust.maxScreenY = 0.8f;
		cam.Follow = Body("Carl");
		cam.Follow.position = new Vector3(3f, 2.5f, 0f);

		Engine.Frame();
		// Height 2.5 must land halfway in both: y 7 and z -15 between the two offsets, screen Y
		// 0.5 between 0.2 and 0.8; height 5 gives the maximums.
		Assert.Equal(new Vector3(0f, 7f, -15f), transposer.m_FollowOffset);
		Assert.Equal(0.5f, composer.m_ScreenY, 4);
		cam.Follow.position = new Vector3(3f, 5f, 0f);
		Engine.Frame();
		Assert.Equal(adjust.maxOffset, transposer.m_FollowOffset);
		Assert.Equal(0.8f, composer.m_ScreenY, 4);
	}

	[Fact]
	public void SafeCameraHandlerFindsTheFiveCamerasAndLeavesOneEnabled()
	{
		CinemachineVirtualCamera[] cams = Enumerable.Range(1, 5).Select(i => Cam("CM vcam" + i)).ToArray();
		SafeCameraHandler handler = Add<SafeCameraHandler>("Cameras");
		// Before the first frame the handler has found no cameras, so it reports false and all
		// five stay enabled.
		Assert.False(handler.setMainCamera());
		Assert.Equal(5, cams.Count(c => c.enabled));

		Engine.Frame();
		// Each call leaves only its camera on: game over vcam4, launch vcam5, main vcam1.
		Assert.True(handler.setGameOverCamera());
		Assert.Equal("CM vcam4", Live(cams));
		Assert.True(handler.setLaunchWillyCamera());
		Assert.Equal("CM vcam5", Live(cams));
		Assert.True(handler.setMainCamera());
		Assert.Equal("CM vcam1", Live(cams));
	}
}
