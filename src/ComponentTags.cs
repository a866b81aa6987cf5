/// <summary>
/// Tags of the objects that carry the global and the per-scene scripts.
/// </summary>
public static class ComponentTags {
	public const string GlobalScripts = "Global Scripts";
	public const string SceneScripts = "Scene Scripts";
}
