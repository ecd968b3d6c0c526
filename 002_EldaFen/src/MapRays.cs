/*
 * Starts with rays and shockwave hidden. Reveal turns both on and replays their animations and the
 * particles.
 */
using UnityEngine;

public class MapRays : MonoBehaviour
{
    public ParticleSystem particles;
    public GameObject rays;
    public GameObject shockwave;

    private void Start()
    {
        rays.SetActive(false);
        shockwave.SetActive(false);
    }

    public void Reveal()
    {
        rays.SetActive(true);
        shockwave.SetActive(true);
        GetComponent<Animation>().Play();
        shockwave.GetComponent<Animation>().Play();
        particles.Play();
    }
}
