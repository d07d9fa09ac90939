// Stands in for the engine's plain components: Animation, ParticleSystem, ParticleEmitter, TextMesh, Light, LightProbeGroup.
namespace UnityEngine
{
	// Records which clip plays; there are no clips to run, so it plays until stopped.
	public class Animation : Behaviour
	{
		string m_Playing;

		public bool isPlaying { get { return m_Playing != null; } }
		public bool IsPlaying(string name) { return m_Playing == name; }

		// The default clip has the empty name.
		public bool Play() { return Play(""); }
		public bool Play(string animation) { m_Playing = animation; return true; }
		public void Stop() { m_Playing = null; }
		public void Rewind() { }
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
		}

		public float playbackSpeed = 1f;
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public int particleCount { get; private set; }

		public void Play() { isPlaying = true; isPaused = false; }
		public void Pause() { isPlaying = false; isPaused = true; }
		public void SetParticles(Particle[] particles, int size) { particleCount = size; }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1f;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class LightProbeGroup : Component { }
}
