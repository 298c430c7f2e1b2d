/*
 * Plays a particle system, waits waitingDuration, then for duration seconds drags every live
 * particle toward target at a fixed z while damping its velocity, and finally destroys its own
 * GameObject.
 */
using System.Collections;
using UnityEngine;

public class ParticleFlow : MonoBehaviour
{
    public Vector3 target;
    public float waitingDuration = 1f;
    public float duration = 1f;
    public float movingSpeed = 2f;
    public float z = -10f;

    [SerializeField] private ParticleSystem _system;
    private ParticleSystem.Particle[] _particles;

    private void Start()
    {
        Play();
    }

    public void Play()
    {
        StartCoroutine(Play_());
    }

    private IEnumerator Play_()
    {
        InitializeIfNeeded();

        _system.Play();

        yield return new WaitForSeconds(waitingDuration);


        var time = 0f;

        while (time < duration)
        {
            // Re-checked every frame so the buffer keeps up if maxParticles grows; the buffer is
            // never shrunk.
            InitializeIfNeeded();

            time += Time.deltaTime;

            var numParticlesAlive = _system.GetParticles(_particles);

            // Change only the particles that are alive
            for (var i = 0; i < numParticlesAlive; i++)
            {
                // The step length grows with elapsed time, e.g. at 0.5 s with speed 2 a particle
                // moves up to 1 unit this frame.
                var newPos = Vector3.MoveTowards(_particles[i].position, target, time*movingSpeed);
                newPos.z = z;
                _particles[i].position = newPos;
                // Velocity decays toward zero at a rate of three times the frame time.
                _particles[i].velocity = Vector3.Lerp(_particles[i].velocity, Vector3.zero, Time.deltaTime*3f);
            }

            _system.SetParticles(_particles, numParticlesAlive);

            yield return null;
        }


        Destroy(gameObject);
    }

    public void InitializeIfNeeded()
    {
        if (!_system)
            _system = GetComponent<ParticleSystem>();

        if (_particles == null || _particles.Length < _system.maxParticles)
            _particles = new ParticleSystem.Particle[_system.maxParticles];
    }
}
