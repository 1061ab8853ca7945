/*
 * Listens for the clean-up message while enabled and, when it arrives, queues its whole game
 * object for batched destruction.
 */
using UnityEngine;

public class MassCleanUp : MonoBehaviour
{
	private void OnEnable()
	{
		Dispatcher.RecordMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, DestroyThis);
	}

	private void OnDisable()
	{
		// The handler is removed on disable, so a disabled or destroyed object no longer receives
		// the message.
		Dispatcher.EraseMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, DestroyThis);
	}

	private void DestroyThis(Dispatcher.Messages msg, object data)
	{
		GradualDestroyer.AddObject(gameObject);
	}
}
