/*
 * Tests SystemControl against door, light and plunger boards simulated by a python3 script run as
 * a child process and spoken to one line at a time over its standard input and output. The
 * constructor waits for the script's "ready" line; Until polls each condition for up to two
 * seconds because the boards update only as packets pass. The test checks credits, tickets, menu
 * input, jackpot lights and the plunger, then that Engine.Reset releases both device files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class BoardTests : Scene
{
	readonly Process boards = Process.Start(new ProcessStartInfo("python3", Path.Combine(Root, "stubs", "boards.py")) { RedirectStandardInput = true, RedirectStandardOutput = true });

	public BoardTests()
	{
		Assert.Equal("ready", boards.StandardOutput.ReadLine());
	}

	public override void Dispose()
	{
		base.Dispose();
		boards.StandardInput.WriteLine("quit");
		boards.WaitForExit();
	}

	string Ask(string line)
	{
		boards.StandardInput.WriteLine(line);
		return boards.StandardOutput.ReadLine();
	}

	// The boards exchange a packet about every 33 ms.
	static void Until(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 2000) Thread.Sleep(10);
		Assert.True(done());
	}

	// Whether this process holds the board's device open.
	static bool Held(string board)
	{
		string device = File.ResolveLinkTarget(board, true).FullName;
		// Resolves every link to the final device, then looks for it among the targets of this
		// process's open descriptors listed in /proc/self/fd, so this works on Linux only.
		return Directory.GetFiles("/proc/self/fd").Any(fd => new FileInfo(fd).LinkTarget == device);
	}

	[Fact]
	public void SystemControlReadsAndDrivesTheDoorAndLightBoards()
	{
		Ask("credits 5");
		SystemControl system = Add<SystemControl>("System");
		Until(() => system.returnCredits() == 5);
		Until(() => system.getSoftwareVersion() == "1.0");

		system.issueTickets(3);
		Until(() => system.returnTickets() == 3);
		system.subtractCredits(2);
		Until(() => system.returnCredits() == 3);
		// 5 credits less 2 leaves 3, alongside the 3 tickets issued.
		Assert.Equal("3 3", Ask("door"));

		Assert.False(system.isMenuButtonPressed());
		Ask("inputs 1");
		Until(() => system.isMenuButtonPressed());

		Assert.True(system.setLightsJackpotState());
		Until(() => Ask("lights") == "6 0");

		Ask("plunger 1");
		Until(() => system.isCannonFired());
		Ask("plunger 0");
		Until(() => !system.isCannonFired());

		Assert.True(Held("/dev/DoorBoard1") && Held("/dev/CCPlunger"));
		Engine.Reset();
		Until(() => !Held("/dev/DoorBoard1") && !Held("/dev/CCPlunger"));
	}
}
