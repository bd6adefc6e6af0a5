// Level scenes "TC_WorldLevelPlay{world}-{level}".
namespace ExampleHost
{
	public static class LevelScene
	{
		public static string SceneName(int world, int level) { return "TC_WorldLevelPlay" + world + "-" + level; }
		public static void Build(int world, int level) { }
	}
}
