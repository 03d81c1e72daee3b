// The stand-in's UI, AI and EventSystems parts (see UnityEngine.cs).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.AI
{
    // Keeps its destination; finding the way there is the engine's navigation.
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
}
