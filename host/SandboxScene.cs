// Scene "Sandbox": the stand-alone scripts.
namespace ExampleHost
{
	public static class SandboxScene
	{
		public static void Build() { }
	}
}
