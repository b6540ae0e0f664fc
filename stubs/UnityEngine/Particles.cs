// Stand-in for UnityEngine's ParticleSystem (Unity 4 API): no particles, the emission settings scripts set.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public float duration = 5f;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startSize = 1f;
		public Color startColor = Color.white;
	}
}
