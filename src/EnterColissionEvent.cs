/*
 * Invokes an inspector-wired UnityEvent whenever a 3D collision begins here.
 */
using UnityEngine;
using UnityEngine.Events;


public class EnterColissionEvent : MonoBehaviour
{
    public UnityEvent onCollisionEnter;

    void OnCollisionEnter(Collision other)
    {
        onCollisionEnter.Invoke();
    }
}
