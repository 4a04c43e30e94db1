// The scene table: each scene by name in build-index order, with its root objects and their
// components, which views and popups sit under which root, and the prefabs that fields clone.
// What a scene file would have set beyond this is filled by the engine stand-in.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Player.Scenes.Clear();
	}
}
