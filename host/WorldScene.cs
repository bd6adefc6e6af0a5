// Scene "TC5World": the world map.
namespace ExampleHost
{
	public static class WorldScene
	{
		public static void Build() { }
	}
}
