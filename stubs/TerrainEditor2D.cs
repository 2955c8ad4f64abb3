// Stand-in for TerrainEditor2D (the 2D terrain editor tool's component).
// Written from the callers in src/GroundSegmentDuplicator.cs: only the three random-terrain
// settings it sets. It keeps them and draws nothing.

using UnityEngine;

public class TerrainEditor2D : MonoBehaviour
{
    public float RndAmplitude;
    public int RndHillsCount;
    public float RndHeight;
}
