/*
 * Destroys its GameObject when its particle system is missing or finished: normally once it is no
 * longer alive, and in strokeMode once it has stopped with no particles left.
 */
using UnityEngine;

public class ParticleInstanceAutoDestroy : MonoBehaviour
{

    public bool strokeMode;


    void Update()
    {
		ParticleSystem ps = (ParticleSystem) gameObject.GetComponent(typeof(ParticleSystem));
        if(!strokeMode)
        {
            if (ps == null || !ps.IsAlive())
            {
                Destroy(gameObject);
            }
        }
        if(strokeMode)
        {
        	if(ps == null || (!ps.isPlaying && ps.particleCount == 0))
        	{
        		Destroy(gameObject);
        	}
        }
    }
}
