// Stand-in for Unity's 2D colliders (UnityEngine): Collider2D and BoxCollider2D as plain shapes for point tests, no physics.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>True when the world point lies inside this collider; a disabled collider or one on an
        /// inactive object contains nothing.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            return Contains(point);
        }

        internal virtual bool Contains(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        /// <summary>Axis-aligned box of size (scaled by the object's world scale) centred on the
        /// object's position; rotation is ignored.</summary>
        internal override bool Contains(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            float sx = Mathf.Abs(scale.x), sy = Mathf.Abs(scale.y);
            Vector3 centre = transform.position;
            return Mathf.Abs(point.x - centre.x) <= size.x * sx / 2f
                && Mathf.Abs(point.y - centre.y) <= size.y * sy / 2f;
        }
    }
}
