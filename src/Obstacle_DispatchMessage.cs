/*
 * Sends the configured Dispatcher message once, on the first accepted hit.
 */
using UnityEngine;

public class Obstacle_DispatchMessage : Obstacle_Base {
	public Dispatcher.Messages message;

	public override void OnTriggered(GameObject other) {
		base.OnTriggered(other);

		Dispatcher.Dispatch(message);
	}
}
