using UnityEngine;

/// <summary>
/// Child of a ground segment whose children are trees; puts each tree on the ground path at its x.
/// </summary>
public class TreePopulator : MonoBehaviour {

    public EdgeCollider2D groundPath;

    public void AssignGroundPath()
    {
        Vector2[] localPoints = groundPath.points;

        // Need at least one edge to stand on.
        if (localPoints.Length < 2)
        {
            return;
        }

        // The collider's points are local to its transform; the trees are placed in world space.
        Vector3[] points = new Vector3[localPoints.Length];
        for (int i = 0; i < localPoints.Length; i++)
        {
            points[i] = groundPath.transform.TransformPoint(new Vector3(localPoints[i].x, localPoints[i].y, 0f));
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tree = transform.GetChild(i);
            Vector3 position = tree.position;
            position.y = GetPathHeight(points, position.x);
            tree.position = position;
        }
    }

    /// <summary>
    /// Height of the path at x, interpolated linearly between the two points around it. Outside
    /// the path the height of the nearer end is used.
    /// </summary>
    private float GetPathHeight(Vector3[] points, float x)
    {
        for (int i = 0; i < points.Length - 1; i++)
        {
            Vector3 a = points[i];
            Vector3 b = points[i + 1];

            // Works whichever way the edge runs.
            if ((x >= a.x && x <= b.x) || (x >= b.x && x <= a.x))
            {
                if (a.x == b.x)
                {
                    return Mathf.Max(a.y, b.y);
                }

                // Example: a (0, 1), b (2, 3) and x 1 gives 2.
                return a.y + (b.y - a.y) * ((x - a.x) / (b.x - a.x));
            }
        }

        Vector3 first = points[0];
        Vector3 last = points[points.Length - 1];

        return Mathf.Abs(x - first.x) <= Mathf.Abs(x - last.x) ? first.y : last.y;
    }
}
