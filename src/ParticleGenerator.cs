using UnityEngine;

/// <summary>
/// Holds one instance of a particle prefab from Prefabs/Particle as its child.
/// </summary>
public class ParticleGenerator : MonoBehaviour
{
    public void SetParticle(string particleName)
    {
        GameObject particle = Instantiate(Resources.Load<GameObject>("Prefabs/Particle/" + particleName), transform);
        particle.transform.localPosition = Vector3.zero;
    }
}
