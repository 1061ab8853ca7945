/*
 * Fires an Animator trigger on this object or a child on each accepted hit. If playMultipleTimes
 * is off, the base call marks it as triggered, so later hits are ignored.
 */
using UnityEngine;

public class Obstacle_PlayAnimation : Obstacle_Base {
	public string triggerName;
	public bool playMultipleTimes = true;

	Animator _anim;
	int _triggerHash;

	public bool DBG_PlayAnim;

	protected override void Start() {
		base.Start();

		_anim = GetComponentInChildren<Animator>();
		if (_anim == null) {
			Debug.Log("Attempting to setup an Obstacle_PlayAnimation behaviour that has no Animator on it or it's children.");
			// With no Animator, the component turns itself off and skips the trigger hash.
			this.enabled = false;
			return;
		}
		_triggerHash = Animator.StringToHash(triggerName);
	}

	public override void OnTriggered(GameObject other) {
		if (!playMultipleTimes) { base.OnTriggered(other); }
		_anim.SetTrigger(_triggerHash);
	}
}
