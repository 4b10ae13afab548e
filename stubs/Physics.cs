// Stand-in for the Unity engine's 2D physics: bodies move by velocity and MovePosition each fixed
// step, overlapping circles send trigger or collision messages, and the queries honour layer masks.
// Bodies pass through each other; nothing is pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        [NonSerialized] Vector2? moveTo;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 position) => moveTo = position;
        /// <summary>
        /// Force mode adds the force times the step with no division by mass, as if every body
        /// weighed 1; Unity divides by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;

        /// <summary>
        /// Only velocity or a MovePosition target moves a body here; unlike Unity, no gravity, drag
        /// or constraints are applied.
        /// </summary>
        internal void Step(float dt)
        {
            if (moveTo.HasValue) position = moveTo.Value;
            else if (velocity.sqrMagnitude > 0) position += velocity * dt;
            moveTo = null;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual float Radius => 0;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }
        readonly Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        internal float distance;
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int value) => new LayerMask { mask = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.Layers, layerName);
    }

    public static class Physics2D
    {
        internal static Dictionary<(int, int), (Collider2D a, Collider2D b)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Engine.all.OfType<Collider2D>().Where(c => Engine.Runs(c) && (layerMask & (1 << c.gameObject.layer)) != 0);

        static bool Touch(Collider2D c, Vector2 point, float radius)
        {
            float reach = c.Radius + radius;
            return ((Vector2)c.transform.position - point).sqrMagnitude < reach * reach;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).FirstOrDefault(c => Touch(c, point, radius));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c => Touch(c, point, radius)).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            Vector2 d = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                Vector2 o = origin - (Vector2)c.transform.position;
                float r = c.Radius, b = o.x * d.x + o.y * d.y, cc = o.sqrMagnitude - r * r, disc = b * b - cc;
                if (disc < 0) continue;
                float t = cc < 0 ? 0 : -b - (float)Math.Sqrt(disc);
                if (t >= 0 && t <= distance && t < hit.distance) hit = new RaycastHit2D { collider = c, distance = t };
            }
            return hit;
        }

        /// <summary>One physics step: move the bodies, then Enter, Stay and Exit for every pair of circles.</summary>
        internal static void Step(float dt)
        {
            foreach (var body in Engine.all.OfType<Rigidbody2D>().ToArray())
                if (!body.destroyed && body.gameObject.activeInHierarchy && Engine.InScene(body.gameObject)) body.Step(dt);

            // Every layer pair is tested and no Rigidbody2D is needed, whereas Unity follows the
            // layer collision matrix and sends these messages only when one of the pair has a
            // body.
            var live = Colliders(-1).ToArray();
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if (live[i].gameObject != live[j].gameObject && Touch(live[i], live[j].transform.position, live[j].Radius))
                        now[(live[i].id, live[j].id)] = (live[i], live[j]);

            var before = contacts;
            contacts = now;
            foreach (var pair in now) Send(before.ContainsKey(pair.Key) ? "Stay" : "Enter", pair.Value.a, pair.Value.b);
            foreach (var pair in before) if (!now.ContainsKey(pair.Key)) Send("Exit", pair.Value.a, pair.Value.b);
        }

        static void Send(string phase, Collider2D a, Collider2D b)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self.destroyed) return;
            if (trigger) Engine.Message(self.gameObject, $"OnTrigger{phase}2D", other);
            else Engine.Message(self.gameObject, $"OnCollision{phase}2D", new Collision2D(other));
        }
    }
}
