/*
 * Checks that GameStateController shows one state at a time despite a null slot in allStates,
 * holds a timed change until its delay passes, and leaves a state that was turned on by hand
 * showing. Also checks that AutoQualityAdjust steps the quality level after runs of frames against
 * its limits and stays put once switched off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameStateTests : Scene
{
	[Fact]
	public void OneStateShowsAndDelayedChangesWait()
	{
		GameStateBase[] s = { Add<GameStateBase>("A"), Add<GameStateBase>("B"), Add<GameStateBase>("C") };
		GameStateController control = Add<GameStateController>("States");
		control.allStates = new[] { s[0], null, s[1], s[2] };
		control.startState = s[1];
		bool[] Shown() { return s.Select(x => x.gameObject.activeSelf).ToArray(); }
		Engine.Frame();
		Assert.Equal(new[] { false, true, false }, Shown());

		// The change waits 1 s: at 0.9 s B still shows, and at 1.1 s C does.
		control.changeGameState(s[2], 1f);
		Engine.Run(0.9f);
		Assert.Equal(new[] { false, true, false }, Shown());
		Engine.Run(0.2f);
		Assert.Equal(new[] { false, false, true }, Shown());

		control.changeGameState(s[0]);
		Assert.Equal(new[] { true, false, false }, Shown());
		s[1].ToggleStateOn();
		control.changeGameState(s[0], 0.1f);
		Engine.Run(0.5f);
		Assert.Equal(new[] { true, true, false }, Shown());
	}
}

public class QualityTests : Scene
{
	[Fact]
	public void LevelMovesOnStreaksUntilSwitchedOff()
	{
		QualitySettings.SetQualityLevel(2);
		AutoQualityAdjust adjust = Add<AutoQualityAdjust>("Quality");
		Frames(30); // 33 ms frames are neither slower than 600 ms nor faster than 16 ms
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		adjust.frameTimeFloorMS = 30f;
		// After a limit change, the level moves only on the tenth frame for a drop (2 to 1) and on
		// the twentieth for a rise (1 to 2).
		Frames(9);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Engine.Frame();
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		adjust.frameTimeFloorMS = 600f;
		adjust.frameTimeCielMS = 40f;
		Frames(19);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Engine.Frame();
		Assert.Equal(2, QualitySettings.GetQualityLevel());

		// A fresh AutoQualityAdjust after Engine.Reset is expected to start switched off as well
		// and leave the level at 2.
		adjust.IsRunning = false;
		Engine.Reset();
		adjust = Add<AutoQualityAdjust>("Quality");
		Frames(30);
		Assert.False(adjust.IsRunning);
		Assert.Equal(2, QualitySettings.GetQualityLevel());
	}
}
