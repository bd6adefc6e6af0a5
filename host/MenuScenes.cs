// Scenes "TC3Intro" and "TC4Play".
namespace ExampleHost
{
	public static class MenuScenes
	{
		public static void BuildIntro() { }
		public static void BuildPlay() { }
	}
}
