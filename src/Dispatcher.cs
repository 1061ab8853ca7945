using System.Collections.Generic;

/// <summary>
/// The game's message bus: handlers recorded per message get each dispatch of it.
/// </summary>
public class Dispatcher
{
	public enum Messages
	{
		RAGDOLL_SPAWNED,
		ROUND_FINISHED,
		GOT_COINS,
		GOT_BUCKS,
		CURRENCY_VALUES_UPDATED,
		PUSH_SCORE,
		POP_SCORE,
		CLEAN_UP_CONFIGURABLES,
		RESET_CONFIGURABLE_LISTEN,
		RESPAWN_CONFIGURABLES
	}

	public delegate void MessageHandler(Messages message, object data);

	private static readonly Dispatcher _instance = new Dispatcher();
	public static Dispatcher Instance { get { return _instance; } }

	private readonly Dictionary<Messages, List<MessageHandler>> _handlers = new Dictionary<Messages, List<MessageHandler>>();

	public static void RecordMessageHandler(Messages message, MessageHandler handler)
	{
		_instance.RegisterMessageHandler(message, handler);
	}

	public static void EraseMessageHandler(Messages message, MessageHandler handler)
	{
		_instance.DeRegisterMessageHandler(message, handler);
	}

	public static void Dispatch(Messages message, object data = null)
	{
		_instance.DispatchMessage(message, data);
	}

	/// <summary>
	/// A handler already recorded for the message is not added twice.
	/// </summary>
	public void RegisterMessageHandler(Messages message, MessageHandler handler)
	{
		List<MessageHandler> list;
		if (!_handlers.TryGetValue(message, out list))
		{
			list = new List<MessageHandler>();
			_handlers[message] = list;
		}

		if (!list.Contains(handler))
			list.Add(handler);
	}

	public void DeRegisterMessageHandler(Messages message, MessageHandler handler)
	{
		List<MessageHandler> list;
		if (_handlers.TryGetValue(message, out list))
			list.Remove(handler);
	}

	/// <summary>
	/// Goes over a copy, so handlers may record or erase handlers meanwhile; each one recorded
	/// when the dispatch began gets the message once.
	/// </summary>
	public void DispatchMessage(Messages message, object data = null)
	{
		List<MessageHandler> list;
		if (!_handlers.TryGetValue(message, out list))
			return;

		foreach (MessageHandler handler in list.ToArray())
			handler(message, data);
	}
}
