// Stand-in for UnityEngine.EventSystems: only the namespace is used by the game's scripts.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
