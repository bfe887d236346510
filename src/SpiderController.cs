/*
 * Walks a kinematic rigidbody around a looping list of walk points. Each frame it first turns
 * toward the current point, and it moves forward only once it faces that point within 0.1 degrees.
 * On arrival it advances to the next point, wrapping to the first after the last. If the rigidbody
 * stops being kinematic, the component destroys itself and leaves the object in place.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class SpiderController : MonoBehaviour
{
    public Transform[] walkPoints;
    public float walkSpeed = 5f;
    public float turnSpeed = 10f;
    private int targetPointIndex;
    private Transform targetPoint;

    private void Start()
    {
        // Destroy is deferred to the end of the frame, so it also stops this frame's Update.
        if (this.walkPoints.Length < 2) {
            Debug.LogWarning("SpiderController > need at least 2 points to play");
            Object.Destroy(this.gameObject);
            this.enabled = false;
            return;
        }
        this.targetPoint = this.walkPoints[targetPointIndex];
    }

    private void Update()
    {
        if (!this.GetComponent<Rigidbody>().isKinematic) {
            Object.Destroy(this);
        } else {
            Vector3 targetDirection = this.targetPoint.position - this.transform.position;
            targetDirection = targetDirection.normalized;
            float angle = Vector3.Angle(targetDirection, this.transform.forward);
            // Turning and moving never happen in the same frame, so a sharp corner halts travel
            // until the turn is finished.
            if (Mathf.Abs(angle) > 0.1f)
            {
                // RotateTowards limits the turn to turnSpeed degrees per second; with 10, a
                // 90-degree corner takes nine seconds.
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation,  Quaternion.LookRotation(targetDirection), this.turnSpeed * Time.deltaTime);
            }
            else
            {
                this.transform.position = this.transform.position + this.transform.forward * this.walkSpeed * Time.deltaTime;
                // Counts a point as reached within one frame's step of travel, so a long frame
                // can't step over it.
                if (Vector3.Distance(this.transform.position, this.targetPoint.position) < this.walkSpeed * Time.deltaTime)
                {
                    ++this.targetPointIndex;
                    if (this.targetPointIndex >= this.walkPoints.Length)
                    {
                        this.targetPointIndex = 0;
                    }
                    this.targetPoint = this.walkPoints[this.targetPointIndex];
                }
            }
        }
    }
}
