using UnityEngine;

/// <summary>
/// A body that carries its impulse (mass times velocity of its own Rigidbody2D) into collisions
/// but never breaks itself. The vehicle body carries one so obstacles feel its impact.
/// </summary>
public class Indestructible : MonoBehaviour, IPhysics
{
    private Rigidbody2D body;

    /// <summary>
    /// Queried lazily rather than in Start, since the subclasses have their own private Start
    /// that would hide it.
    /// </summary>
    public Vector2 Impulse
    {
        get
        {
            if (body == null)
            {
                body = GetComponent<Rigidbody2D>();
            }

            return body.velocity * body.mass;
        }
    }
}
