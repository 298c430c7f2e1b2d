/*
 * Badge variant that also drives particle systems. Its methods show the badge, the particles or
 * both, and IsActivated records the last call.
 */
using UnityEngine;

public class NewIconWithParticles : BaseNewIcon {

    [SerializeField]
    private ParticleSystem[] particles;

    public bool IsActivated { get; protected set; }

    private void Start()
    {
        // Set to true on Start, whatever is currently visible.
        IsActivated = true;
    }

    public void ActivateWithParticles()
    {
        Activate();

        foreach (var p in particles)
        {
            // playOnAwake is set together with Play or Stop, so the systems keep that state when
            // their object is enabled again.
            p.playOnAwake = true;
            p.Play();
        }
        IsActivated = true;
    }

    public void ActivateOnlyParticles()
    {
        foreach (var p in particles)
        {
            p.playOnAwake = true;
            p.Play();
        }
        IsActivated = true;
    }

    public void ActivateOnlyNewIcon()
    {
        Activate();

        foreach (var p in particles)
        {
            p.playOnAwake = false;
            p.Stop();
        }
        IsActivated = true;
    }

    public override void Diactivate()
    {
        base.Diactivate();

        foreach (var p in particles)
        {
            p.playOnAwake = false;
            p.Stop();
        }
        IsActivated = false;
    }
}
