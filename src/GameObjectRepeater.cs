/*
 * An editor context-menu tool that fills a grid of Target copies as children of this object, in
 * local space. Columns step along X and rows step along Z. Each (x, z) cell gets a base clone plus
 * CloneCount.y - 1 clones stacked upward in Y, each axis spaced by DistanceBetweenClones.
 */
using UnityEngine;

public class GameObjectRepeater : MonoBehaviour
{
    public GameObject Target;

    public Vector3 CloneCount = Vector3.one;
    public Vector3 DistanceBetweenClones = Vector3.one;

    [ContextMenu("Clone Target")]
    public void CloneTarget()
    {
        Vector3 xOffset = Vector3.zero;
        Vector3 xyOffset = Vector3.zero;
        Vector3 zOffset = Vector3.zero;

        if (Target == null)
        {
            Debug.LogError("Must Specify Target");
            return;
        }

        // The counts are floats and the loops run while index < count, so a value of 2.5 gives 3
        // clones on that axis.
        if (CloneCount.x < 1 || CloneCount.y < 1 || CloneCount.z < 1)
        {
            Debug.LogError("Clone count must be at least 1 in X,Y,Z");
            return;
        }


        for (int z = 0; z < CloneCount.z; z++)
        {
            zOffset = z * Vector3.forward * DistanceBetweenClones.z;

            for (int x = 0; x < CloneCount.x; x++)
            {
                GameObject clone = GameObject.Instantiate(Target, transform);

                xOffset = DistanceBetweenClones.x * Vector3.right * x;

                clone.transform.localPosition = xOffset + zOffset;

                // The loop starts at 1 because layer 0 is the base clone placed just above. For
                // example, CloneCount (2, 3, 1) makes 2 columns of 3, which is six clones.
                for (int j = 1; j < CloneCount.y; j++)
                {
                    GameObject stackedClone = GameObject.Instantiate(Target, transform);

                    xyOffset = xOffset + Vector3.up * j * DistanceBetweenClones.y;

                    stackedClone.transform.localPosition = xyOffset + zOffset;
                }
            }
        }
    }
}
