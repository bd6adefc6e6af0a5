// Boot scene "TC1Boot": the game manager and its modules.
namespace ExampleHost
{
	public static class BootScene
	{
		public static void Build() { }
	}
}
