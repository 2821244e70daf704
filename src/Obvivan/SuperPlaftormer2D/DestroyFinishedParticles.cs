using UnityEngine;

//This script destroys the GameObject this script is attached to as
//soon as the Particle Effect on this object has finished playing 
namespace Obvivan.SuperPlaftormer2D
{
	public class DestroyFinishedParticles : MonoBehaviour 
	{
	    ParticleSystem thisParticleSystem; 

		// Use this for initialization
		void Start () 
		{
			thisParticleSystem = GetComponent<ParticleSystem> ();
		}
		// Update is called once per frame
		void Update () 
		{
			//if this particle system is playing it hasn't finished, so we don't destroy it
			if (thisParticleSystem.isPlaying) 
			{
				return;
			}

			//destroy gameobject
			Destroy (gameObject);
		}

		void OnBecameInvisible()
		{
			//attached effects have been culled (not visible a camera anymore),
			//so we destroy them
			Destroy (gameObject);
		}
	}
}
