/*
 * Each frame eases this object toward the target's transform of its parent's position, with Z set
 * through Extender.SetZ from the parent's Z, using SmoothDamp.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public Transform target;
    public float smoothTime = 0.3F;

    private Vector3 velocity = Vector3.zero;

   
    void Update()
    {
       
          Vector3 targetPosition = target.TransformPoint( transform.parent.position);
        targetPosition=Extender.SetZ(targetPosition,transform.parent.position.z);
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
         
    }
}
