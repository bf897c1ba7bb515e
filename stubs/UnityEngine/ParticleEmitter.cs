// Stand-in for Unity 4's legacy UnityEngine.ParticleEmitter: its emission settings, and a count of
// the particles Emit was asked for (nothing is drawn).
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public float minEmission = 10f;
		public float maxEmission = 10f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public Vector3 localVelocity;
		public Vector3 worldVelocity;

		/// How many particles have been emitted.
		internal int m_emitted;

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			m_emitted++;
		}
	}
}
