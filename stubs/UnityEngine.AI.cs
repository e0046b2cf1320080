// Stand-in for the game engine's navigation agent. There is no navigation mesh here, so while
// enabled it drives its object straight toward the destination on the horizontal plane.
namespace UnityEngine.AI
{
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        private bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath)
            {
                return;
            }
            Vector3 at = transform.position;
            Vector3 way = new Vector3(destination.x - at.x, 0, destination.z - at.z);
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? at + way : at + way.normalized * step;
        }
    }
}
