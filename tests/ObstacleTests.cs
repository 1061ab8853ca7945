/*
 * Sends collision messages straight to obstacle and impact components, using bodies whose
 * velocity, layer, kinematic state and parent the test sets. It then checks what each component
 * spawns, pushes, destroys, activates or plays. Hit builds the Collision from the hitting object's
 * collider and a zero vector, so no physics contact is involved. Engine.Run and Frames advance the
 * delayed effects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ObstacleTests : Stage
{
	/// <summary>
	/// A box-collider body on the given layer, moving along x at speed.
	/// </summary>
	static Rigidbody Body(string name, float speed, int layer = 0)
	{
		GameObject g = new GameObject(name) { layer = layer };
		g.AddComponent<BoxCollider>();
		Rigidbody body = g.AddComponent<Rigidbody>();
		body.velocity = new Vector3(speed, 0, 0);
		return body;
	}

	/// <summary>
	/// SendMessage calls the named handler on every component of the target's GameObject. That
	/// handler is OnCollisionEnter by default, or OnCollisionExit for releasing the lens.
	/// </summary>
	static void Hit(Component target, Component by, string message = "OnCollisionEnter") { target.SendMessage(message, new Collision(by.GetComponent<Collider>(), Vector3.zero)); }

	[Fact]
	public void IgnoresEarlySlowOwnAndFilteredHits()
	{
		Obstacle_SpawnObject obstacle = Add<Obstacle_SpawnObject>("Obstacle");
		obstacle.prefab = Engine.Prefab("Debris");
		obstacle.layerFilters = 1 << 4;
		Rigidbody still = Body("Still", 0f, 4), part = Body("Part", 5f, 4);
		part.transform.SetParent(obstacle.transform);
		// This hit arrives before the first frame and is expected to be ignored.
		Hit(obstacle, Body("Early", 5f, 4));
		Engine.Frame();
		// Still does not move, Part is a child of the obstacle, and Other is on layer 0, outside
		// the 1 << 4 filter that admits only layer 4. None of them spawns Debris.
		foreach (Rigidbody by in new[] { still, part, Body("Other", 5f) }) Hit(obstacle, by);
		Assert.Empty(Clones("Debris"));
		still.isKinematic = true;
		// Once kinematic, Still is expected to spawn one Debris even at zero speed.
		Hit(obstacle, still);
		Assert.Single(Clones("Debris"));
	}

	[Fact]
	public void EachReactsOnceOrOnEveryHit()
	{
		// Seeded so the random parts of the reactions give fixed results.
		Random.InitState(7);
		Rigidbody carl = Body("Carl", 5f);
		carl.position = new Vector3(-1, 3, 0);
		Obstacle_ApplyForce push = Add<Obstacle_ApplyForce>("Push");
		push.mode = ForceMode.VelocityChange;
		push.localForce = Vector3.up;
		Obstacle_ActivateRigidbody box = Add<Obstacle_ActivateRigidbody>("Box");
		Rigidbody boxBody = box.gameObject.AddComponent<Rigidbody>();
		SetPhysicsCenterOfMass center = box.gameObject.AddComponent<SetPhysicsCenterOfMass>();
		// The box is turned 90 degrees about y, so Point(1, 0, 0) is expected as centerOfMass (0,
		// 0, 1) in the body's local space.
		center.newCenterTf = Point(1, 0, 0);
		box.transform.rotation = Quaternion.Euler(0, 90, 0);
		Obstacle_SetAllNonKinematic pile = Add<Obstacle_SetAllNonKinematic>("Pile");
		pile.gameObject.AddComponent<Obstacle_ApplyHorizForceToSelf>().mode = ForceMode.VelocityChange;
		Rigidbody kicked = pile.gameObject.AddComponent<Rigidbody>();
		kicked.isKinematic = true;
		Obstacle_ChangeLayer sign = Add<Obstacle_ChangeLayer>("Sign");
		sign.newLayer = 4;
		sign.changeAllChildren = true;
		new GameObject("Plate").transform.SetParent(sign.transform);
		Obstacle_PlayAnimation door = Add<Obstacle_PlayAnimation>("Door");
		door.triggerName = "Open";
		Animator anim = door.gameObject.AddComponent<Animator>();
		Obstacle_SpawnDecal decal = Add<Obstacle_SpawnDecal>("Decal");
		decal.prefab = Engine.Prefab("Splat");
		decal.randomPositionOffset = new Vector3(1, 5, 1);
		decal.transform.position = new Vector3(10, 3, 0);
		Obstacle_Destroy wall = Add<Obstacle_Destroy>("Wall");
		wall.delay = 1f;
		Obstacle_ChangeActivation gate = Off<Obstacle_ChangeActivation>("Gate");
		gate.activate = new[] { new GameObject("Open") };
		gate.deactivate = new[] { new GameObject("Shut") };
		gate.gameObject.SetActive(true);
		Rigidbody parked = Body("Parked", 0f);
		parked.isKinematic = true;
		Engine.Frame();
		Assert.True(boxBody.isKinematic);
		Near(new Vector3(0, 0, 1), boxBody.centerOfMass);
		Hit(gate, parked);
		foreach (Obstacle_Base o in new Obstacle_Base[] { push, box, pile, sign, door, decal, wall, gate }) { Hit(o, carl); Hit(o, carl); }
		// Every obstacle is hit twice. Push adds 1 upward per hit, taking carl from (5, 0, 0) to
		// (5, 2, 0), while the once-only reactions leave one clone or one end state.
		Near(new Vector3(5, 2, 0), carl.velocity);
		Near(new Vector3(10, 0, 0), kicked.velocity);
		Assert.True(boxBody.useGravity && !boxBody.isKinematic && anim.GetBool("Open"));
		Assert.Equal(4, sign.transform.GetChild(0).gameObject.layer);
		Assert.Equal(-0.488f, Clones("Splat").Single().transform.position.y);
		Assert.Equal(new[] { true, false }, new[] { gate.activate[0].activeSelf, gate.deactivate[0].activeSelf });
		// wall.delay is 1 s, so the wall is still there at 0.9 s and gone by 1.1 s.
		Engine.Run(0.9f);
		Assert.False(wall == null);
		Engine.Run(0.2f);
		Assert.True(wall == null);
	}

	[Fact]
	public void HitsPassOnAndSlowOnesLeaveTheBellArmed()
	{
		Rigidbody carl = Body("Carl", 5f);
		Obstacle_SendCollisionMessagesToChildren top = Add<Obstacle_SendCollisionMessagesToChildren>("Top");
		Obstacle_SpawnObject low = Add<Obstacle_SpawnObject>("Low"), up = Add<Obstacle_SpawnObject>("Up");
		low.prefab = up.prefab = Engine.Prefab("Debris");
		low.transform.SetParent(top.transform);
		Obstacle_SendCollisionMessageToParent tip = Add<Obstacle_SendCollisionMessageToParent>("Tip");
		tip.transform.SetParent(up.transform);
		Audio audio = Add<Audio>("Audio");
		Obstacle_PlaySound bell = Add<Obstacle_PlaySound>("Bell");
		bell.clips = new[] { new Audio.AudioGroupClip { clip = AudioClip.Create("Ding", 44100, 1, 44100, false) } };
		// With velocityLimit at -1, the test expects only relativeVelocityLimit 1 to decide. Slow
		// at 0.5 stays silent and carl at 5 plays.
		bell.velocityLimit = -1f;
		bell.relativeVelocityLimit = 1f;
		Engine.Frame();
		// Top passes carl's hit down to its child Low, and Tip passes its hit up to its parent Up,
		// giving one Debris each.
		Hit(top, carl);
		Hit(tip, carl);
		Assert.Equal(2, Clones("Debris").Length);
		Hit(bell, Body("Slow", 0.5f));
		// No AudioSource on the Audio object means nothing was played.
		Assert.Null(audio.GetComponent<AudioSource>());
		Hit(bell, carl);
		Assert.Single(audio.GetComponents<AudioSource>());
	}

	[Fact]
	public void SubstationAndWeakenedJointsActOverTime()
	{
		Random.InitState(8);
		Rigidbody carl = Body("Carl", 5f), limb = Body("Limb", 5f);
		limb.transform.SetParent(carl.transform);
		carl.position = new Vector3(3, 0, 0);
		Obstacle_Substation station = Add<Obstacle_Substation>("Station");
		station.spawnPrefab = Engine.Prefab("Sparks");
		station.waitTime = station.power = 1f;
		station.mode = ForceMode.VelocityChange;
		Obstacle_GradualJointWeaken lamp = Add<Obstacle_GradualJointWeaken>("Lamp");
		lamp.gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		lamp.jointStrengthSet = lamp.weakenMinPerSec = 1f;
		lamp.breakFXPrefab = Engine.Prefab("Dust");
		// Two joints, each connected to its own still Pole body.
		for (int i = 0; i < 2; i++) lamp.gameObject.AddComponent<CharacterJoint>().connectedBody = Body("Pole", 0f);
		Engine.Frame();
		Hit(station, limb);
		Hit(lamp, limb);
		// The hit comes from limb, a child of carl, yet carl as a whole is switched off and one
		// Sparks clone appears.
		Assert.False(carl.gameObject.activeSelf);
		Assert.Single(Clones("Sparks"));
		Engine.Run(0.5f);
		// With strength and minimum weakening both 1, both joints are expected to hold at 0.5 s.
		// After 5 more seconds both have broken, each leaving a Dust clone, and the lamp is
		// unfrozen.
		Assert.Equal(2, lamp.GetComponents<Joint>().Length);
		Engine.Run(0.6f);
		Assert.True(carl.gameObject.activeSelf);
		Assert.Empty(Clones("Sparks"));
		Near(new Vector3(5.707f, 0.707f, 0), carl.velocity);
		Engine.Run(5f);
		Assert.Empty(lamp.GetComponents<Joint>());
		Assert.Equal(2, Clones("Dust").Length);
		Assert.Equal(RigidbodyConstraints.None, lamp.GetComponent<Rigidbody>().constraints);
	}

	[Fact]
	public void VictimsStickCrackSpawnAndReplaceOnImpact()
	{
		Random.InitState(9);
		Rigidbody root = Body("Root", 5f), crate = Body("Crate", 0f);
		root.tag = "Player";
		AddGroundForce ground = Add<AddGroundForce>("Ground"), street = Add<AddGroundForce>("Street");
		ground.crackedGroundPrefab = street.crackedGroundPrefab = Engine.Prefab("Cracked");
		ground.divotGrassGroundPrefab = street.divotGrassGroundPrefab = Engine.Prefab("Divot");
		SlideVictimDown lens = Add<SlideVictimDown>("Lens");
		lens.crackedLensPrefab = Engine.Prefab("Crack");
		SpawnOnImpact dent = Add<SpawnOnImpact>("Dent");
		dent.goPrefab = Engine.Prefab("Mark");
		dent.filterLayers = 1 << 4;
		ReplaceOnHitTag vase = Add<ReplaceOnHitTag>("Vase");
		vase.tag = "Player";
		vase.prefab = Engine.Prefab("Shards");
		Engine.Frame();
		// Street is hit while Root is at x 60, and the Cracked clone is expected at that same x.
		root.position = new Vector3(60f, 0f, 0f);
		Hit(street, root);
		root.position = Vector3.zero;
		// ground and lens are each hit twice, yet one Divot and one Crack are expected. dent
		// spawns nothing here because Root is on layer 0 and dent's filter admits only layer 4.
		foreach (Component c in new Component[] { ground, ground, lens, lens, dent, vase }) Hit(c, root);
		Assert.Equal(-0.49f, Clones("Divot").Single().transform.position.y);
		Assert.Equal(60f, Clones("Cracked").Single().transform.position.x);
		// crate is never hit but is expected to gain upward velocity, while Root is held kinematic
		// at rest.
		Assert.True(crate.velocity.y > 0f && root.isKinematic && root.velocity == Vector3.zero);
		Assert.Single(Clones("Crack"));
		Assert.Empty(Clones("Mark"));
		Assert.Single(Clones("Shards"));
		root.gameObject.layer = 4;
		Hit(dent, root);
		// On layer 4 Root passes the filter, and the Mark is spawned as dent's child.
		Assert.Equal("Mark(Clone)", dent.transform.GetChild(0).name);
		// After the exit message and 0.1 s, the vase replaced by Shards is destroyed and Root is
		// no longer kinematic.
		Hit(lens, root, "OnCollisionExit");
		Engine.Run(0.1f);
		Assert.True(vase == null && !root.isKinematic);
	}

	[Fact]
	public void PainSoundPlaysOnOverlapThenWaits()
	{
		Audio audio = Add<Audio>("Audio");
		AudioStorage storage = Add<AudioStorage>("Storage");
		storage.painSounds = Add<AudioRenewablePool>("Ow");
		// The pain clip is 10 s long (441000 samples at 44100 Hz).
		storage.painSounds.clips = new[] { new Audio.AudioGroupClip { clip = AudioClip.Create("Ow", 441000, 1, 44100, false) } };
		PlayPainSound pain = Add<PlayPainSound>("Pain");
		pain.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		pain.playDelay = 2f;
		pain.filterLayers = 1 << 4;
		Rigidbody carl = Body("Carl", 5f, 4);
		// Moves carl into the trigger at the origin for two frames, then out to x 5 for two more.
		void Pass() { carl.position = Vector3.zero; Frames(2); carl.position = Vector3.right * 5; Frames(2); }
		Pass();
		Pass();
		// Two passes within the 2 s playDelay give one sound. After waiting 2 s, a third pass
		// plays another.
		Assert.Single(audio.GetComponents<AudioSource>());
		Engine.Run(2f);
		Pass();
		Assert.Equal(2, audio.GetComponents<AudioSource>().Length);
	}
}
