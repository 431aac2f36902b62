// Stand-in for Unity's 2D colliders: axis-aligned boxes at their world position and scale; the host sends
// the trigger and collision messages for the pairs that overlap.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
            return new Bounds(center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f));
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
