/*
 * Moves this object along with a target Transform in LateUpdate, keeping the offset captured by
 * StartFollow. Each enabled axis copies the target's position minus that offset, disabled axes
 * stay put, and one-way axes only ever increase. It works in world or local space and can step at
 * a capped speed instead of snapping. It can also copy the target's rotation or keep facing it.
 */
using UnityEngine;

public class FollowGameObject : MonoBehaviour
{

    public bool Follow = true;
    /// <summary>
    /// Target minus this object at the last StartFollow. It stays zero if no target was set then.
    /// </summary>
    private Vector3 offset = Vector3.zero;
    public bool Follow_Local = false;
    public bool LoockAtTarget = false;
    public bool lookAtTargetConstant = false;
    public Transform Target;
    public bool X = false;
    public bool Y = false;
    public bool Z = false;

    public bool OneWay_X = false;
    public bool OneWay_Y = false;
    public bool OneWay_Z = false;
    public bool FollowRotation = false;

    public bool SmoothMove = false;
    public float SmoothFollowMaxSpeed = 10;
    private Vector3 camTarget;

    public bool LimitX = false;
    public float LimitXFactor = 0.6F;

    void Awake()
    {
        // With no Target yet, StartFollow does nothing; SetTarget captures the offset later.
        if (Follow)
        {
            StartFollow();
        }

        if (LoockAtTarget)
        {
            // Faces the target once; lookAtTargetConstant repeats this every frame.
            transform.LookAt(Target);
        }

    }

    public void SetTarget(Transform target)
    {
        Target = target;

        StartFollow();
    }

    /// <summary>
    /// Runs after every Update, so it reads the target's position for the current frame.
    /// </summary>
    void LateUpdate()
    {
        if (Target == null)
            return;

        if (Follow == false)
            return;

        if (Follow_Local)
        {
            if (FollowRotation)
            {
                transform.localRotation = Target.localRotation;
            }
            Vector3 PositionTarget = Target.localPosition - offset;

            if (LimitX)
            {
                // Scales the wanted x after the offset is removed, so 10 with factor 0.6 becomes
                // 6.
                PositionTarget.x = PositionTarget.x * LimitXFactor;
            }
            // A disabled axis holds its current value. A one-way axis refuses any lower value, so
            // with OneWay_X a target x of 4 leaves an object at 5 where it is.
            if (X == false || (OneWay_X == true && (PositionTarget.x < transform.localPosition.x)))
            {
                PositionTarget.x = transform.localPosition.x;
            }

            if (Y == false || (OneWay_Y == true && (PositionTarget.y < transform.localPosition.y)))
            {
                PositionTarget.y = transform.localPosition.y;
            }

            if (Z == false || (OneWay_Z == true && (PositionTarget.z < transform.localPosition.z)))
            {
                PositionTarget.z = transform.localPosition.z;
            }

                       
            if(SmoothMove)
            {
                camTarget = PositionTarget;
                // Moves at most SmoothFollowMaxSpeed units per second, so 10 over a 0.02 s frame
                // is 0.2 units.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, camTarget, SmoothFollowMaxSpeed * Time.deltaTime);
            }
            else
                transform.localPosition = PositionTarget;

        }
        else
        {
            if (FollowRotation)
            {
                transform.rotation = Target.rotation;
            }

            Vector3 PositionTarget = Target.position - offset;

            if (LimitX)
            {
                PositionTarget.x = PositionTarget.x * LimitXFactor;
            }

            if (X == false || (OneWay_X == true && (PositionTarget.x < transform.position.x)))
            {
                PositionTarget.x = transform.position.x;
            }

            if (Y == false || (OneWay_Y == true && (PositionTarget.y < transform.position.y)))
            {
                PositionTarget.y = transform.position.y;
            }

            if (Z == false || (OneWay_Z == true && (PositionTarget.z < transform.position.z)))
            {
                PositionTarget.z = transform.position.z;
            }

            if (SmoothMove)
            {
                camTarget = PositionTarget;
                transform.position = Vector3.MoveTowards(transform.position, camTarget, SmoothFollowMaxSpeed * Time.deltaTime);
            }
            else
                transform.position = PositionTarget;

        }


        // Turns toward the target after the move, so the new position is used.
        if (lookAtTargetConstant)
        {
            transform.LookAt(Target);
        }

    }

    public void StartFollow()
    {
        if (Target != null)
        {
            // Recaptures the offset on each call, so the object keeps its current distance from
            // the target from now on.
            offset = Target.position - transform.position; ;
            Follow = true;
            // Re-enables the component if it had been disabled, so LateUpdate runs again.
            enabled = true;
        }
    }

    public void StopFollow()
    {
        // LateUpdate stops moving the object but the component stays enabled. StartFollow resumes
        // it with a fresh offset.
        Follow = false;
    }

}
