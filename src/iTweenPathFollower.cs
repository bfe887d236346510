/*
 * On Start, sends this object along an iTweenPath with a looping iTween.MoveTo. The duration comes
 * either directly from followTime or from the path length divided by followSpeed.
 */
using UnityEngine;

public class iTweenPathFollower : MonoBehaviour
{
    public float followSpeed;
    public iTweenPath pathRef;
    public float followTime = 1f;
    public FollowType followType = FollowType.Time;
    public iTween.EaseType easing = iTween.EaseType.easeInSine;
    public bool orientToPath = true;

    private void Start()
    {
        if (this.pathRef == null)
        {
            Debug.LogWarning("iTweenPathFollower > path not defined");
        }
        else
        {
            // Speed mode with fewer than two nodes or a zero speed leaves the time at 0.
            float time = 0.0f;
            if (this.followType == FollowType.Time)
            {
                time = this.followTime;
            }
            else if (this.followType == FollowType.Speed && this.pathRef.nodeCount > 1 && this.followSpeed != 0f)
            {
                // Sums the straight distances between consecutive nodes. For nodes (0,0,0),
                // (3,4,0) and (3,4,12) this gives 5 + 12 = 17, so a speed of 2 yields a time of
                // 8.5 seconds.
                float length = 0.0f;
                Vector3 node = this.pathRef.nodes[0];
                for (int index = 1; index < this.pathRef.nodeCount; ++index)
                {
                    length += Vector3.Distance(node, this.pathRef.nodes[index]);
                    node = this.pathRef.nodes[index];
                }
                time = length / this.followSpeed;
            }
            iTween.MoveTo(this.gameObject, iTween.Hash("path", this.pathRef.nodes.ToArray(), "time", time, "loopType", "loop", "easetype", this.easing, "orientToPath", this.orientToPath));
        }
    }

    public enum FollowType
    {
        Speed,
        Time,
    }
}
