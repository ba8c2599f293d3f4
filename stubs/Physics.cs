// Stand-in for the Unity engine: 2D bodies, circle colliders, contacts and the circle cast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Rigidbody2D : Component
{
    public Vector2 velocity;
}

public class CircleCollider2D : Component
{
    public float radius = 0.5f;
}

public class SpriteRenderer : Component
{
    public Color color;
}

public class Collision2D
{
    public GameObject gameObject;
}

public struct RaycastHit2D
{
    public Transform transform;
}

public struct LayerMask
{
    int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics2D
{
    internal static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

    internal static void Step()
    {
        foreach (var rb in Engine.Live<Rigidbody2D>())
        {
            // Bodies move by velocity only; Unity's Rigidbody2D also applies gravity by default
            // and separates overlapping bodies, which never happens here.
            rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
        }
        var colliders = Engine.Live<CircleCollider2D>().ToList();
        var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                var (a, b) = (colliders[i], colliders[j]);
                bool moving = a.gameObject.GetComponent<Rigidbody2D>() != null || b.gameObject.GetComponent<Rigidbody2D>() != null;
                if (moving && Vector2.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius && now.Add((a, b)) && !touching.Contains((a, b)))
                {
                    // Only the entering contact is reported; Unity also sends OnCollisionStay2D
                    // and OnCollisionExit2D.
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
        }
        touching = now;
    }

    public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
    {
        Vector2 path = direction.normalized * distance;
        float length = path.x * path.x + path.y * path.y;
        return Engine.Live<CircleCollider2D>().Where(c =>
        {
            Vector2 p = c.transform.position;
            float t = length == 0 ? 0 : Math.Clamp(((p.x - origin.x) * path.x + (p.y - origin.y) * path.y) / length, 0, 1);
            return (layerMask & 1 << c.gameObject.layer) != 0 && Vector2.Distance(origin + path * t, p) <= radius + c.radius;
        }).Select(c => new RaycastHit2D { transform = c.transform }).ToArray();
    }
}
