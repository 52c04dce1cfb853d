/*
 * Emits single bursts from a particle system and its child systems, and can swap their material.
 * At normal time scale FlashOnce emits one particle per system. Otherwise it raises a flag, and
 * Update drives the systems by hand with unscaled time until the root system's start lifetime has
 * passed, then clears them. Awake must run first to collect the systems and the lifetime.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour 
{
	ParticleSystem[] subParticleSystems = null;
	private float mParticleLeftTime = 0.0f;
	private float mSimulateAccTime = 0.0f;
	private bool mNeedSimulate = false;

	void Awake()
	{
		// GetComponentsInChildren also returns a system on this object itself, so the root system
		// is included in this array.
		subParticleSystems = GetComponentsInChildren<ParticleSystem>();
		mSimulateAccTime = 0.0f;
		// Only the root system's start lifetime limits how long Update keeps simulating.
		mParticleLeftTime = particleSystem.startLifetime ;
		mNeedSimulate = false;
    }

    public void ReplaceMaterial(Material material)
    {
        ReplaceParticleSystemMaterial(material, particleSystem);
        if (null != subParticleSystems && 0 < subParticleSystems.Length)
        {
            for (var i = 0; i < subParticleSystems.Length; i++)
            {
                ReplaceParticleSystemMaterial(material, subParticleSystems[i]);
            }
        }
    }

    private void ReplaceParticleSystemMaterial(Material material, ParticleSystem particleSystem)
    {
        if (null == material || null == particleSystem)
        {
            return;
        }

        if (particleSystem.renderer.material != material)
        {
            particleSystem.renderer.material = material;
        }
    }

    public void FlashOnce()
    {
        // Any time scale other than 1, such as 0 while paused, takes the manual path so the burst
        // still plays on unscaled time.
        if (Mathf.Approximately(Time.timeScale, 1.0f))
        {
            if (particleSystem != null)
                particleSystem.Emit(1);

            if (subParticleSystems != null && subParticleSystems.Length > 0)
            {
                for (int i = 0; i < subParticleSystems.Length; i++)
                {
                    subParticleSystems[i].Emit(1);
                }
            }
        }
        else
        {
            mSimulateAccTime = 0.0f;
            mNeedSimulate = true;
        }
    }
	
	public void StartFlash()
	{
        
	}

	public void StopFlash()
	{
        
	}

	protected virtual void Update()
	{
		if(mNeedSimulate)
		{
			mSimulateAccTime += Time.unscaledDeltaTime;
			// Simulate gets the total time since FlashOnce, not the frame delta, so each frame
			// shows the effect at that age.
			particleSystem.Simulate(mSimulateAccTime);
			particleSystem.enableEmission = true;
			if(subParticleSystems != null && subParticleSystems.Length > 0)
			{
				for(int i = 0 ; i < subParticleSystems.Length ; ++i)
				{
					subParticleSystems[i].Simulate(mSimulateAccTime);
					subParticleSystems[i].enableEmission = true;
				}
			}
			
			// With a start lifetime of 0.5 and unscaled frames of 0.1 seconds, the sixth frame
			// reaches 0.6 and ends playback.
			if(mSimulateAccTime > mParticleLeftTime)
			{
				mSimulateAccTime = 0.0f;
				mNeedSimulate = false;
				particleSystem.Clear();
				if(subParticleSystems != null && subParticleSystems.Length > 0)
				{
					for(int i = 0 ; i < subParticleSystems.Length ; ++i)
					{
						subParticleSystems[i].Clear();
					}
				}
			}
		}
	}
}
