/*
 * Rotates its object by axis × speed degrees each frame, so the spin rate depends on frame rate.
 */
using UnityEngine;

public class RotateTheCamera : MonoBehaviour
{
    [SerializeField] private Vector3 axis;
    [SerializeField] private float speed;

    void Update()
    {
        transform.Rotate(axis*speed);
    }
}
