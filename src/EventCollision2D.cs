/*
 * Forwards each 2D physics callback to its own inspector-wired UnityEvent and drops the collider
 * or collision argument, so responses can be set up without code. Trigger callbacks come from
 * trigger colliders and collision callbacks from solid contacts. The Stay events repeat on every
 * physics step while contact lasts.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventCollision2D : MonoBehaviour
{

    /// <summary>
    /// The doubled Space only adds a larger inspector gap above the first event.
    /// </summary>
    [Space(5)]
    [Space(5)]
    [SerializeField] private UnityEvent _onTriggerEnter2D;
    [Space(5)]
    [SerializeField] private UnityEvent _onCollisionEnter2D;
    [Space(5)]
    [SerializeField] private UnityEvent _onTriggerStay2D;
    [Space(5)]
    [SerializeField] private UnityEvent _onCollisionStay2D;
    [Space(5)]
    [SerializeField] private UnityEvent _onTriggerExit2D;
    [Space(5)]
    [SerializeField] private UnityEvent _onCollisionExit2D;

    void OnTriggerEnter2D(Collider2D collision)
    {
        _onTriggerEnter2D.Invoke();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        _onCollisionEnter2D.Invoke();
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        _onTriggerStay2D.Invoke();
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        _onCollisionStay2D.Invoke();
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        _onTriggerExit2D.Invoke();
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        _onCollisionExit2D.Invoke();
    }
}
