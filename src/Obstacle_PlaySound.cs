/*
 * Plays one randomly chosen clip on the first accepted hit by something moving at
 * relativeVelocityLimit or faster.
 */
using UnityEngine;

public class Obstacle_PlaySound : Obstacle_Base {
	public Audio.AudioGroupClip[] clips;
	public float relativeVelocityLimit = 0.1f;

	protected override void Start() {
		base.Start();
		if (!AreClipPitchesValid()) {
			Debug.LogWarning("Invalid pitches for clips on object: " + gameObject.name);
		}
	}

	public override void OnTriggered(GameObject other) {
		Rigidbody otherRB = other.GetComponent<Rigidbody>();
		if (otherRB != null) {
			float sqLimit = relativeVelocityLimit * relativeVelocityLimit;
			// A slower hitter returns before the base call, so it is not marked and later hits can
			// still play.
			if (otherRB.velocity.sqrMagnitude < sqLimit) { return; }
		}

		base.OnTriggered(other);

		PlaySound();
	}

	void PlaySound() {
		if (clips.Length <= 0) { return; }

		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
		Audio.Instance.PlayGroupClip(clips[Random.Range(0, clips.Length)]);
	}

	/// <summary>
	/// Only minPitch is checked. Any clip at or below zero fails, and an empty array passes.
	/// </summary>
	public bool AreClipPitchesValid() {
		for(int i = 0; i<clips.Length; i++) {
			if (clips[i].minPitch <= 0) { return false; }
		}
		return true;
	}
}
