/*
 * Holds inspector references to a ghost sub and a ghost wall.
 */
using UnityEngine;

public class GhostItems : MonoBehaviour
{
    public PointSource ghostSub;
    public Surface ghostWall;
}
