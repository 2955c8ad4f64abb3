using UnityEngine;

/// <summary>
/// Anything a destructible can be hit by; DestructibleBase adds up the impulses of the colliders
/// touching it.
/// </summary>
public interface IPhysics
{
    /// <summary>
    /// The impulse this body hits with.
    /// </summary>
    Vector2 Impulse { get; }
}
