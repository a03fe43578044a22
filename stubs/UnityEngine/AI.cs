// A plain stand-in for the game engine: the navigation agent, which places its object but does not walk.
namespace UnityEngine.AI;

public class NavMeshAgent : Behaviour
{
    public Vector3 destination { get; set; }

    public bool Warp(Vector3 newPosition)
    {
        transform.position = newPosition;
        return true;
    }

    // Only stores the destination.
    public bool SetDestination(Vector3 target)
    {
        destination = target;
        return true;
    }
}
