// Stand-in for the Unity engine (UnityEngine): ParticleSystem — no particles are drawn, and src/ reads nothing back,
// so its calls change nothing here.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
		public void Emit(int count) { }
	}
}
