// Stand-in for Unity's UnityEngine members that the vendor stand-ins' callers need (the engine is not
// available here): Collision.gameObject, read by the Wwise AkTriggerCollisionEnter/Exit components.
namespace UnityEngine
{
    public partial class Collision
    {
        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }
    }
}
