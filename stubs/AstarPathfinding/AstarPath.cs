// Stand-in for the A* Pathfinding Project (AstarPath, nav graphs, nearest-node queries): written for this project, not the library's code.
using UnityEngine;
using Pathfinding;

public class AstarPath : MonoBehaviour {
    public static AstarPath active;
    public NavGraph[] graphs = new NavGraph[0];
    public PathLog logPathResults = PathLog.Normal;

    void Awake() {
        active = this;
    }
}

namespace Pathfinding {
    public enum PathLog { None, Normal, Heavy, InGame, OnlyErrors }

    public abstract class NavGraph {
        public abstract NNInfo GetNearest(Vector3 position, NNConstraint constraint);
    }

    // An axis-aligned walkable area: the nearest point is the position clamped into it, at center.y.
    public class GridGraph : NavGraph {
        public Vector3 center;
        public Vector3 size = new Vector3(10f, 0f, 10f);
        public bool walkable = true;

        public override NNInfo GetNearest(Vector3 position, NNConstraint constraint) {
            NNInfo info;
            info.node = new GraphNode { Walkable = walkable };
            info.clampedPosition = new Vector3(
                Mathf.Clamp(position.x, center.x - size.x / 2f, center.x + size.x / 2f), center.y,
                Mathf.Clamp(position.z, center.z - size.z / 2f, center.z + size.z / 2f));
            return info;
        }
    }

    public struct NNInfo {
        public GraphNode node;
        public Vector3 clampedPosition;
    }

    public class GraphNode {
        public bool Walkable { get; set; }
    }

    public class NNConstraint {
        public static NNConstraint Default { get { return new NNConstraint(); } }
    }
}
