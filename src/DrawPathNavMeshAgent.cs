using UnityEngine;
using UnityEngine.AI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class DrawPathNavMeshAgent : MonoBehaviour
{

    LineRenderer lineRenderer;
    public NavMeshAgent agentToDebug;
    public bool hasPath;

    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    void Update()
    {
        if (agentToDebug)
        {
            hasPath = agentToDebug.hasPath;

            if (agentToDebug.hasPath)
            {
                lineRenderer.positionCount = agentToDebug.path.corners.Length;
                lineRenderer.SetPositions(agentToDebug.path.corners);
                lineRenderer.enabled = true;
            }
            else
                lineRenderer.enabled = false;
        }
    }
}
