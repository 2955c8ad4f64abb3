using UnityEngine;

/// <summary>
/// Child of a destructible; when its destructible breaks, breaks every other destructible within
/// radius of it.
/// </summary>
public class ExplosionHandler : MonoBehaviour
{
    /// <summary>
    /// Destructibles whose position is this close to the explosion (in world units) are broken.
    /// </summary>
    public float radius;

    /// <summary>
    /// The destructible this explosion belongs to; it is already breaking, so it is skipped.
    /// </summary>
    private DestructibleBase owner;

    // Taken while still a child: DestroySelf detaches the explosion before calling it.
    private void Awake()
    {
        owner = GetComponentInParent<DestructibleBase>();
    }

    public void PerformExplosion()
    {
        Vector2 center = transform.position;

        foreach (DestructibleBase destructible in FindObjectsOfType<DestructibleBase>())
        {
            if (destructible == owner)
            {
                continue;
            }

            // Distance to the destructible's pivot, in the 2D plane.
            if (Vector2.Distance(center, destructible.transform.position) <= radius)
            {
                destructible.OnExplosionCollision();
            }
        }
    }
}
