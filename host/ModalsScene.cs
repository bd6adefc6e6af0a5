// Scene "TC2ModalsScene": the modals opened by name.
namespace ExampleHost
{
	public static class ModalsScene
	{
		public static void Build() { }
	}
}
