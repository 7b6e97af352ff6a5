/*
 * Plays the right or left particle system together with a full-intensity haptic pulse; the two
 * methods differ only in which particle system they start.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class RN_HulkSpecific : MonoBehaviour
{
    [SerializeField] private ParticleSystem _right;
    [SerializeField] private ParticleSystem _left;

    public void PlayRight()
    {
        _right.Play();
        MMVibrationManager.TransientHaptic(1, 0.3f, false);
    }
    
    public void Playleft()
    {
        _left.Play();
        MMVibrationManager.TransientHaptic(1, 0.3f, false);
    }
}
