/*
 * Destroys this wall and spawns the explosion effect at its position plus offset. When haptic is
 * true, a transient vibration and a screen shake follow.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;

public class Wall : MonoBehaviour
{
    public ParticleSystem explosionFX;
	public Vector3 offset;

	float delayDestruction = 0;
	public float tmp_delayDestruction;
    public void DestroyWall(bool haptic = false)
    {
        Instantiate(explosionFX, transform.position + offset, Quaternion.identity);
        Destroy(gameObject);

        if (haptic)
        {
            MMVibrationManager.TransientHaptic(1, 0, false, null);

            MonoBehaviourSingleton<GameControlleur>.Instance.ActivateScreenShake();
        }
    }

}
