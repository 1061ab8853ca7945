/*
 * Checks that the static and instance forms of registering, erasing and dispatching share one
 * handler registry. It also checks that handlers added or removed during a dispatch take effect
 * from the next dispatch.
 */
using System.Collections.Generic;
using Xunit;
using M = Dispatcher.Messages;

public class DispatcherTests : Scene
{
	[Fact]
	public void HandlersChangedDuringADispatchAndBothFormsShareOneRegistry()
	{
		List<string> got = new List<string>();
		Dispatcher.MessageHandler late = (m, d) => got.Add("late" + d);
		Dispatcher.MessageHandler once = null;
		once = (m, d) =>
		{
			got.Add("once" + d);
			Dispatcher.EraseMessageHandler(m, once);
			Dispatcher.Instance.RegisterMessageHandler(m, late);
		};
		Dispatcher.MessageHandler other = (m, d) => got.Add("other" + d);
		Dispatcher.RecordMessageHandler(M.GOT_BUCKS, once);
		Dispatcher.Instance.RegisterMessageHandler(M.GOT_BUCKS, other);

		Dispatcher.Dispatch(M.GOT_BUCKS, 1);
		Dispatcher.Instance.DispatchMessage(M.GOT_BUCKS, 2);
		Dispatcher.Instance.DeRegisterMessageHandler(M.GOT_BUCKS, late);
		Dispatcher.EraseMessageHandler(M.GOT_BUCKS, other);
		Dispatcher.Dispatch(M.GOT_BUCKS);
		Dispatcher.Instance.DispatchMessage(M.GOT_BUCKS);
		// During dispatch 1, once removes itself and adds late, so late first runs on dispatch 2.
		// The two final dispatches reach no handler at all.
		Assert.Equal(new[] { "once1", "other1", "other2", "late2" }, got);
	}
}
