// The game's config assets made in code: worlds, levels, animals, foods, achievements.
using System.Collections.Generic;

namespace ExampleHost
{
	public static class Config
	{
		public static IEnumerable<(int world, int level)> LevelScenes() { yield break; }
	}
}
