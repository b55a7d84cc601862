// Stand-in for the Unity engine's physics: colliders as boxes around their object's position,
// raycasts, rigidbodies and the contact messages. Plain, with only what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct Bounds
{
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) => (this.center, this.size) = (center, size);
    public Vector3 min => center - size * 0.5f;
    public Vector3 max => center + size * 0.5f;

    public bool Intersects(Bounds other)
    {
        var (low, high) = (min, max);
        return Enumerable.Range(0, 3).All(i => low[i] <= other.max[i] && high[i] >= other.min[i]);
    }

    // How far along the ray it enters the box; false when it misses or starts inside.
    internal bool Enters(Ray ray, out float distance)
    {
        float near = float.NegativeInfinity, far = float.PositiveInfinity;
        for (int i = 0; i < 3; i++)
        {
            float a = (min[i] - ray.origin[i]) / ray.direction[i], b = (max[i] - ray.origin[i]) / ray.direction[i];
            (near, far) = (Math.Max(near, Math.Min(a, b)), Math.Min(far, Math.Max(a, b)));
        }
        distance = near;
        return near >= 0 && near <= far;
    }
}

/// <summary>
/// Every collider here is an axis-aligned box around its object's position that ignores rotation,
/// so a sphere of radius 0.5 is a 1 by 1 by 1 cube; Unity tests the real shape.
/// </summary>
public abstract class Collider : Behaviour
{
    public bool isTrigger;
    public abstract Bounds bounds { get; }
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
    public override Bounds bounds => new Bounds(transform.position, new Vector3(1, 1, 1) * (radius * 2));
}

public class CapsuleCollider : Collider
{
    public float radius = 0.5f, height = 2f;
    public override Bounds bounds => new Bounds(transform.position, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2));
}

// Its mesh stands as a box of the given size.
public class MeshCollider : Collider
{
    public Vector3 size = new Vector3(1, 1, 1);
    public override Bounds bounds => new Bounds(transform.position, size);
}

public class Collision { public GameObject gameObject; }

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);
}

public struct RaycastHit
{
    public Collider collider;
    public Transform transform => collider.transform;
}

public enum ForceMode { Force }

public class Rigidbody : Component
{
    public float mass = 1f;
    public Vector3 velocity;
    public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force * (Engine.Step / mass);
}

public static class Physics
{
    internal static HashSet<(Collider, Collider)> touching = new();

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
        Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, ~0);

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        foreach (var collider in Colliders().Where(c => (layerMask >> c.gameObject.layer & 1) != 0))
            if (collider.bounds.Enters(new Ray(origin, direction), out float distance) && distance <= maxDistance)
                (maxDistance, hitInfo.collider) = (distance, collider);
        return hitInfo.collider != null;
    }

    internal static void Simulate()
    {
        foreach (var body in Engine.Active<Rigidbody>().ToList())
            body.transform.position = body.transform.position + body.velocity * Engine.Step;
        var colliders = Colliders();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
            foreach (var b in colliders.Skip(i + 1))
            {
                var a = colliders[i];
                if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                // Trigger overlaps send only OnTriggerStay, each frame, never OnTriggerEnter or
                // OnTriggerExit, and no contact needs a Rigidbody here; Unity sends all three and
                // needs a Rigidbody on one side.
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerStay", b);
                    Engine.Send(b.gameObject, "OnTriggerStay", a);
                }
                else if (now.Add((a, b))) Touch(a, b, touching.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter");
            }
        foreach (var (a, b) in touching.Except(now)) Touch(a, b, "OnCollisionExit");
        touching = now;
    }

    static void Touch(Collider a, Collider b, string message)
    {
        Engine.Send(a.gameObject, message, new Collision { gameObject = b.gameObject });
        Engine.Send(b.gameObject, message, new Collision { gameObject = a.gameObject });
    }

    static List<Collider> Colliders() => Engine.Active<Collider>().Where(c => c.enabled).ToList();
}
