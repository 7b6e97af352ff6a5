// Stand-in for the Unity engine's navigation agent (UnityEngine.AI), written for this project's
// scripts: there is no nav mesh, so a destination gives a straight path from the agent's position.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public NavMeshPath path { get; private set; } = new NavMeshPath();
        public bool hasPath => path.corners.Length > 0;

        public bool SetDestination(Vector3 target)
        {
            path = new NavMeshPath { corners = new[] { transform.position, target } };
            return true;
        }
    }
}
