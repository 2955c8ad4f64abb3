/*
 * Edit-mode tool that chains ground segments. DuplicateSegment spawns the prefab where this
 * segment's edge collider ends, links the new segment back to this collider, and sets the new
 * terrain editor's random parameters, with RndHeight taken from the y of this collider's last
 * point. UpdateTerrainHeight reapplies those settings from the stored previous collider.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GroundSegmentDuplicator : MonoBehaviour {

    public GameObject segmentPrefab;
    public EdgeCollider2D groundCollider;
    public EdgeCollider2D previousGroundCollider;

    public void DuplicateSegment()
    {
        Vector3 position = groundCollider.gameObject.transform.position;
        // Edge collider points are local to the collider's object, so the last point's x is added
        // as an offset to that object's position.
        position.x += groundCollider.points[groundCollider.pointCount - 1].x;

        GameObject newSegment = Instantiate(segmentPrefab, position, Quaternion.identity);
        newSegment.transform.parent = transform.parent;

        GroundSegmentDuplicator newDuplicator = newSegment.GetComponent<GroundSegmentDuplicator>();
        newDuplicator.previousGroundCollider = groundCollider;

        TerrainEditor2D editor = newSegment.GetComponentInChildren<TerrainEditor2D>();

        newDuplicator.groundCollider = editor.GetComponent<EdgeCollider2D>();

        editor.RndAmplitude = 0.1f;
        editor.RndHillsCount = 1;
        editor.RndHeight = groundCollider.points[groundCollider.pointCount - 1].y;

        // add trees to ground
        newSegment.GetComponentInChildren<TreePopulator>().groundPath = newDuplicator.groundCollider;
        newSegment.GetComponentInChildren<TreePopulator>().AssignGroundPath();
    }


    public void UpdateTerrainHeight()
    {
        TerrainEditor2D editor = GetComponentInChildren<TerrainEditor2D>();
        editor.RndAmplitude = 0.1f;
        editor.RndHillsCount = 1;
        editor.RndHeight = previousGroundCollider.points[previousGroundCollider.pointCount - 1].y;
    }
}
