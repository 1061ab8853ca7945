// The content check and download, with the test serving stubs/content over loopback HTTP.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ContentTests : Scene
{
	/// <summary>
	/// Root that the first test serves directly. Its bundles sit under
	/// release/1/AssetBundles/Android, and the "1" segment is the same string that Boot gives
	/// loader.version.
	/// </summary>
	static readonly string Content = Path.Combine(Root, "stubs", "content");
	static readonly string Android = Path.Combine("release", "1", "AssetBundles", "Android");
	/// <summary>
	/// Expected tail of the ask text on a first run. The ask made after a completed download has no
	/// such tail.
	/// </summary>
	const string Necessary = "\nYou will not be able to play unless you download this!";
	/// <summary>
	/// The python3 process that is serving now. Serve kills it before starting the next one, and
	/// Dispose kills it at the end.
	/// </summary>
	Process server;
	GameObject canvas;
	AssetBundleLoadScreen screen;

	public ContentTests()
	{
		RegisterWorld();
	}

	public override void Dispose()
	{
		// WaitForExit blocks until the killed process has really exited before base cleanup runs.
		if (server != null) { server.Kill(); server.WaitForExit(); }
		base.Dispose();
	}

	[Fact]
	public void FirstRunAsksForTheSizeThenDownloadsAndSetsUpTheWorld_NextRunFinishesFromTheCache()
	{
		string url = Serve(Content);
		Boot(url);
		Until(() => screen.asking.activeSelf);
		// Nothing is cached yet, so the size is the sum of both bundle files. For example, a
		// 1000-byte world and a 500-byte carl give "1500 bytes to download" followed by the
		// Necessary tail.
		long size = Bundle(Content, "world").Length + Bundle(Content, "carl").Length;
		Assert.Equal(size + " bytes to download" + Necessary, screen.amountText.text);
		Assert.True(screen.askExitButton.activeSelf);
		// The first-run ask offers Exit and hides Skip. Once a bundle is cached, the second test
		// expects the reverse.
		Assert.False(screen.askSkipButton.activeSelf);

		screen.StartDownloading();
		Assert.True(screen.downloading.activeSelf);
		// Waits for the load screen's canvas to be destroyed, which Unity's overloaded == reports
		// as null.
		Until(() => canvas == null);
		AssertWorldSetUp();

		// Finishing at all means nothing was asked: an ask waits for the player.
		Boot(url);
		Until(() => canvas == null);
		AssertWorldSetUp();
	}

	[Fact]
	public void ServerDownShowsItsErrorWithExitUntilABundleIsCached_RetryDownloads_AChangedHashAsksWithSkip()
	{
		// No server listens on this freshly released port, so the check fails with a connection
		// error. On a first run the error text carries a play warning and offers Exit.
		string down = "http://127.0.0.1:" + FreePort();
		Boot(down);
		Until(() => screen.error.activeSelf);
		Assert.Equal("Cannot connect to destination host\nYou will not be able to play if don't try again!", screen.errorText.text);
		Assert.True(screen.errorExitButton.activeSelf);
		Assert.False(screen.errorSkipButton.activeSelf);

		// Only the Android bundle folder is copied into dataPath, so the manifest can be edited
		// without touching the stubs.
		string copy = Path.Combine(dataPath, "content");
		Directory.CreateDirectory(Path.Combine(copy, Android));
		foreach (string f in Directory.GetFiles(Path.Combine(Content, Android))) File.Copy(f, Path.Combine(copy, Android, Path.GetFileName(f)));
		string url = Serve(copy);
		// Retry keeps the same loader but points its baseURL at the working server. StartLoading
		// is called from the error state.
		AssetBundleLoader.Instance.baseURL = url;
		screen.StartLoading();
		Until(() => screen.asking.activeSelf);
		screen.StartDownloading();
		Until(() => canvas == null);

		string manifest = Bundle(copy, "world.manifest").FullName;
		// Only the first "Hash: " value in world.manifest is replaced with 32 'e' characters. The
		// next ask then counts only world's bytes, which shows that carl still matches the cache.
		File.WriteAllText(manifest, new Regex("Hash: \\w+").Replace(File.ReadAllText(manifest), "Hash: " + new string('e', 32), 1));
		Boot(url);
		Until(() => screen.asking.activeSelf);
		Assert.Equal(Bundle(copy, "world").Length + " bytes to download", screen.amountText.text);
		// With a cached copy present, the ask shows Skip instead of Exit and its text has no
		// Necessary tail.
		Assert.True(screen.askSkipButton.activeSelf);
		Assert.False(screen.askExitButton.activeSelf);

		// The same unreachable server now yields the bare error text with Skip, since bundles are
		// cached from the earlier download.
		Boot(down);
		Until(() => screen.error.activeSelf);
		Assert.Equal("Cannot connect to destination host", screen.errorText.text);
		Assert.True(screen.errorSkipButton.activeSelf);
		Assert.False(screen.errorExitButton.activeSelf);

		// This server leaves Content-Length out of HEAD answers, and the size is expected to read
		// 0. The download must still run to the end.
		Boot(Serve(copy, true));
		Until(() => screen.asking.activeSelf);
		Assert.Equal("0 bytes to download", screen.amountText.text);
		screen.StartDownloading();
		Until(() => canvas == null);
	}

	void AssertWorldSetUp()
	{
		MobileGame game = MobileGame.Instance;
		// Root names are compared as an ordered array, so the order FindObjectsOfType returns
		// matters as much as the set. Challenges.csv is the root left by Boot's Storage call.
		string[] roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.name).ToArray();
		Assert.Equal(new[] { "Challenges.csv", "Game(Clone)", "BaseTile(Clone)", "MobileCameraLayout(Clone)", "MobileBackgroundObjects(Clone)", "JackpotCelebration(Clone)", "BirdManager(Clone)", "InitialTileLayout(Clone)", "BackgroundTraffic(Clone)" }, roots);
		// These checks confirm that the cannon, the camera follow target and the water renderer
		// ended up attached to the spawned clones.
		Assert.Equal("BaseTile(Clone)", game.cannon.transform.parent.name);
		Assert.Same(game.transform, game.cameraLayout.primaryCamera.Follow);
		Assert.Equal("MobileBackgroundObjects(Clone)", JackpotEnding.Instance.waterRenderer.transform.parent.name);
	}

	void Boot(string url)
	{
		// Called several times within one test. Each call rebuilds every template from
		// Engine.Reset onward and replaces the screen and canvas fields.
		Engine.Reset();
		Storage<ChallengeStorage>("Challenges.csv");
		GameObject game = Engine.Prefab("Game");
		MobileGame mobile = game.AddComponent<MobileGame>();
		// Every spawn point and the camera target group share the Game template's transform.
		mobile.cannonSpawnPos = mobile.cameraSystemSpawnPos = mobile.bgObjsSpawnPos = mobile.jackpotSpawnPos = mobile.birdManagerSpawnPos = mobile.cameraTargetGroup = game.transform;
		mobile.primaryLight = game.AddComponent<Light>();
		game.AddComponent<GradualCreator>();
		game.AddComponent<GradualDestroyer>();
		AssetBundleLoader loader = game.AddComponent<AssetBundleLoader>();
		loader.baseURL = url;
		loader.version = "1";
		// The two bundles whose file lengths make up the first run's download size.
		loader.bundleNames = new[] { "world", "carl" };

		GameObject ui = Engine.Prefab("Canvas");
		AssetBundleLoadScreen s = Engine.Prefab("LoadScreen", ui.transform).AddComponent<AssetBundleLoadScreen>();
		Func<string, GameObject> panel = name => Engine.Prefab(name, ui.transform);
		s.checking = panel("Checking");
		s.asking = panel("Asking");
		s.downloading = panel("Downloading");
		s.error = panel("Error");
		s.errorText = panel("ErrorText").AddComponent<Text>();
		s.amountText = panel("AmountText").AddComponent<Text>();
		s.errorSkipButton = panel("ErrorSkip");
		s.errorExitButton = panel("ErrorExit");
		s.askSkipButton = panel("AskSkip");
		s.askExitButton = panel("AskExit");
		s.immediatelyInstantiate = new[] { new AssetBundleLoadScreen.BundleObject { objectName = "InitialTileLayout", bundleName = "World" } };
		s.afterCreationImmediatelyInstantiate = new[] { new AssetBundleLoadScreen.BundleObject { objectName = "BackgroundTraffic", bundleName = "world" } };

		// Only clones enter the scene, which is why the root list holds Game(Clone) but no Game or
		// Canvas.
		UnityEngine.Object.Instantiate(game);
		canvas = UnityEngine.Object.Instantiate(ui);
		// The screen and canvas fields point at the clones, so Until watches the live objects.
		screen = canvas.GetComponentInChildren<AssetBundleLoadScreen>();
	}

	/// <summary>
	/// A file under the Android bundle folder of a content root.
	/// </summary>
	static FileInfo Bundle(string content, string file) { return new FileInfo(Path.Combine(content, Android, file)); }

	static int FreePort()
	{
		// Binding to port 0 lets the OS choose a free loopback port. The listener is stopped so
		// the server can bind that port next.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// Leaves Content-Length out of its HEAD answers, as a chunked or compressed answer does.
	const string WithoutLength = "import functools, sys, http.server as s\n"
		+ "class H(s.SimpleHTTPRequestHandler):\n"
		+ "  def send_header(self, k, v):\n"
		+ "    if self.command != 'HEAD' or k != 'Content-Length': super().send_header(k, v)\n"
		+ "s.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), functools.partial(H, directory=sys.argv[2])).serve_forever()";

	/// <summary>
	/// Starts either python3's http.server or the WithoutLength script on a fresh port, with
	/// directory as the web root. Output is read asynchronously so the redirected pipes are
	/// drained. It returns only once a TCP connect succeeds, and Until fails the test after 20 s.
	/// </summary>
	string Serve(string directory, bool withoutLength = false)
	{
		int port = FreePort();
		if (server != null) server.Kill();
		string[] args = withoutLength ? new[] { "-c", WithoutLength, port.ToString(), directory } : new[] { "-m", "http.server", port.ToString(), "--bind", "127.0.0.1", "--directory", directory };
		server = Process.Start(new ProcessStartInfo("python3", args) { RedirectStandardOutput = true, RedirectStandardError = true });
		server.BeginOutputReadLine();
		server.BeginErrorReadLine();
		Until(() =>
		{
			// A refused connect throws SocketException, meaning the server is not listening yet.
			try { new TcpClient("127.0.0.1", port).Dispose(); return true; }
			catch (SocketException) { return false; }
		});
		return "http://127.0.0.1:" + port;
	}

	// Frames run while the requests finish on their threads.
	static void Until(Func<bool> done)
	{
		// The condition is checked after each frame, so at least one frame always runs. The assert
		// fails the test once 20000 ms have passed.
		Stopwatch clock = Stopwatch.StartNew();
		do
		{
			Assert.True(clock.ElapsedMilliseconds < 20000, "timed out");
			Engine.Frame();
			Thread.Sleep(2);
		}
		while (!done());
	}
}
