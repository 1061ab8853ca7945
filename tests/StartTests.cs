/*
 * Checks that GameVersionChooser instantiates its shared prefabs and then its mobile prefabs as
 * new root objects on its first frame. It also checks that each singleton component keeps its
 * first instance: a later copy of the shared prefab leaves Instance unchanged and loses its
 * GradualCreator component.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Scene
{
	[Fact]
	public void ChooserBuildsSharedThenMobilePrefabsAndEachSingletonRegistersOnce()
	{
		GameObject shared = AddPrefab<GradualCreator>("Shared").gameObject;
		GameObject mobile = AddPrefab<GradualDestroyer>("Mobile").gameObject;
		GameVersionChooser chooser = Add<GameVersionChooser>("Chooser");
		chooser.sharedPrefabs = new[] { shared };
		chooser.mobileVersionPrefabs = new[] { mobile };
		// The uninstantiated prefab does not set Instance.
		Assert.Null(GradualCreator.Instance);

		Engine.Frame();
		string[] roots = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.name).ToArray();
		Assert.Equal(new[] { "Chooser", "Shared(Clone)", "Mobile(Clone)" }, roots);
		GradualCreator first = GradualCreator.Instance;
		Assert.Equal("Shared(Clone)", first.name);
		Assert.Equal("Mobile(Clone)", GradualDestroyer.Instance.name);

		GameObject copy = Object.Instantiate(shared);
		Engine.Frame();
		Assert.Same(first, GradualCreator.Instance);
		Assert.Null(copy.GetComponent<GradualCreator>());
	}
}
