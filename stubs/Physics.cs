// Stand-in for Unity, which can't run here: 2D bodies and colliders (circles and tilemap tiles), their contact
// messages, circle casts, the navigation agent and tilemaps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;

        /// <summary>
        /// There is no ForceMode argument here, and the velocity changes at once by force times
        /// Host.step over mass. Unity applies the force to the body during its next physics step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * (Host.step / mass);
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        private const float Skin = 0.01f;
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new();
        private static readonly HashSet<(int, int)> ignoredLayers = new();

        public static void IgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        /// <summary>
        /// Direction is ignored: a hit is any live collider within radius of origin, in no set
        /// order. Unity sweeps the circle along direction and sorts the hits by distance.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) =>
            Host.Live<Collider2D>().Where(c => Touch(c, origin, radius) != null).Select(c => new RaycastHit2D { collider = c }).ToArray();

        // The point of c nearest to p, a little inside c; null when c is farther than reach from p.
        private static Vector2? Touch(Collider2D c, Vector2 p, float reach)
        {
            if (c is CircleCollider2D circle)
            {
                Vector2 centre = c.transform.position;
                float radius = circle.radius * c.transform.scale, distance = Vector2.Distance(p, centre);
                return distance > radius + reach + Skin ? null : distance == 0 ? centre : centre + (p - centre) * (Math.Min(distance, radius * 0.99f) / distance);
            }
            var map = c.GetComponent<Tilemap>();
            Vector2? nearest = null;
            Vector3Int low = map.WorldToCell(p - Vector2.one * (reach + Skin)), high = map.WorldToCell(p + Vector2.one * (reach + Skin));
            for (int x = low.x; x <= high.x; x++)
                for (int y = low.y; y <= high.y; y++)
                {
                    Vector2 corner = map.CellToWorld(new Vector3Int(x, y, 0));
                    var inside = new Vector2(Math.Clamp(p.x, corner.x + Skin, corner.x + 1 - Skin), Math.Clamp(p.y, corner.y + Skin, corner.y + 1 - Skin));
                    if (map.HasTile(new Vector3Int(x, y, 0)) && Vector2.Distance(p, inside) <= reach + 2 * Skin && (nearest == null || Vector2.Distance(p, inside) < Vector2.Distance(p, nearest.Value)))
                        nearest = inside;
                }
            return nearest;
        }

        private static bool Solid(Collider2D c) => !c.isTrigger;

        private static bool Body(Collider2D c) => c.GetComponent<Rigidbody2D>() != null;

        // Each frame: agents and bodies move, bodies are pushed out of solid colliders without a body, then the contacts are sent.
        internal static void Step()
        {
            float dt = Time.deltaTime;
            if (dt == 0)
                return;
            foreach (var agent in Host.Live<NavMeshAgent>().Where(a => a.destination != null))
            {
                Vector2 from = agent.transform.position, to = agent.destination.Value;
                float distance = Vector2.Distance(from, to);
                var next = distance <= agent.speed * dt ? to : from + (to - from) * (agent.speed * dt / distance);
                agent.transform.position = new Vector3(next.x, next.y, agent.transform.position.z);
            }
            foreach (var body in Host.Live<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * dt);
                body.transform.localEulerAngles += new Vector3(0, 0, body.angularVelocity * dt);
            }
            var colliders = Host.Live<Collider2D>().ToList();
            // Only circle bodies are pushed out, and only from solid colliders without a body.
            // Unity also separates two bodies from each other and changes their velocity on
            // contact.
            foreach (var body in colliders.OfType<CircleCollider2D>().Where(c => Body(c) && Solid(c)))
                foreach (var wall in colliders.Where(c => !Body(c) && Solid(c) && !Ignored(c, body)))
                {
                    Vector2 centre = body.transform.position;
                    float radius = body.radius * body.transform.scale;
                    var inside = Touch(wall, centre, radius);
                    float distance = inside == null ? 0 : Vector2.Distance(centre, inside.Value);
                    if (distance > 0 && distance < radius)
                        body.transform.position += (Vector3)((centre - inside.Value) * ((radius - distance) / distance));
                }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i] is CircleCollider2D ? colliders[i] : colliders[j], b = a == colliders[i] ? colliders[j] : colliders[i];
                    if (a is not CircleCollider2D || !a.live || !b.live || !(Body(a) || Body(b)) || Ignored(a, b))
                        continue;
                    var inB = Touch(b, a.transform.position, ((CircleCollider2D)a).radius * a.transform.scale);
                    if (inB == null)
                        continue;
                    now.Add((a, b));
                    bool before = touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (!before)
                        {
                            Host.Send(a.gameObject, "OnTriggerEnter2D", b);
                            Host.Send(b.gameObject, "OnTriggerEnter2D", a);
                        }
                        continue;
                    }
                    var message = before ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    var inA = Touch(a, inB.Value, float.MaxValue).Value;
                    Host.Send(a.gameObject, message, new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { point = inB.Value } } });
                    Host.Send(b.gameObject, message, new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { point = inA } } });
                }
            // Exit messages go only to trigger pairs. OnCollisionExit2D and OnTriggerStay2D, which
            // Unity sends, are never sent here.
            foreach (var (a, b) in touching.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
            {
                Host.Send(a.gameObject, "OnTriggerExit2D", b);
                Host.Send(b.gameObject, "OnTriggerExit2D", a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static bool Ignored(Collider2D a, Collider2D b) =>
            ignoredLayers.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)));
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public bool updateRotation = true, updateUpAxis = true;
        internal Vector2? destination;

        /// <summary>
        /// The agent moves in a straight line at full speed, through walls, and this always returns
        /// true. Unity finds a path over the navigation mesh and accelerates.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
    }

    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, TileBase> tiles = new();

        public BoundsInt cellBounds => tiles.Count == 0 ? new BoundsInt() : new BoundsInt
        {
            min = new Vector3Int(tiles.Keys.Min(c => c.x), tiles.Keys.Min(c => c.y), 0),
            max = new Vector3Int(tiles.Keys.Max(c => c.x) + 1, tiles.Keys.Max(c => c.y) + 1, 1)
        };

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
                tiles.Remove(position);
            else
                tiles[position] = tile;
        }

        public bool HasTile(Vector3Int position) => tiles.ContainsKey(position);

        /// <summary>
        /// Cells are taken as one-unit squares here, with the grid's cell size, rotation and scale
        /// ignored; Unity uses them.
        /// </summary>
        public Vector3Int WorldToCell(Vector3 position) =>
            new((int)MathF.Floor(position.x - transform.position.x), (int)MathF.Floor(position.y - transform.position.y), 0);

        public Vector3 CellToWorld(Vector3Int cell) => transform.position + new Vector3(cell.x, cell.y, 0);
    }

    public class TilemapCollider2D : Collider2D
    {
    }
}
