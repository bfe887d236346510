/*
 * Waits for a ragdoll body to settle, then lets the player knock it again and despawns it once a
 * timeout has run out and the heading check passes. Update switches between two modes. While
 * interaction is off, it counts consecutive frames of near-zero movement, and after ten such
 * frames it turns interaction on and starts the despawn countdown. Player contact then turns
 * interaction off again and launches the body upward and away.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RagdollInteraction : MonoBehaviour
{
    private bool allowInteraction;
    private Vector3 lastPosition;
    private int calculationAmount = MeasuresTillSleep;
    private float despawnTimeCheck;
    private const int MeasuresTillSleep = 10;
    private const float DistanceError = 0.1f;
    public float despawnTimeout = 5f;
    public float despawnHeading = 0.3f;

    private void Start()
    {
        lastPosition = base.transform.position;
    }

    private void Update()
    {
        if (this.allowInteraction)
        {
            this.despawnTimeCheck -= Time.deltaTime;
            float heading = 0f;
            // Without a GameRoot the heading stays 0, which passes any despawnHeading of zero or
            // more.
            if(GameRoot.instance != null) {
                heading = Player.GetTargetHeading(this.transform.position);
            }
            // A despawnTimeout of 0 turns despawning off entirely.
            if (this.despawnTimeCheck <= 0f && this.despawnTimeout != 0f && heading <= this.despawnHeading)
            {
                Object.Destroy(base.gameObject);
            }
        }
        else
        {
            // A move below 0.1 units in one frame counts as still, and any larger move resets the
            // count to 10, so settling needs ten still frames in a row.
            if (Vector3.Distance(this.lastPosition, this.transform.position) < DistanceError)
            {
                --this.calculationAmount;
            }
            else
            {
                this.calculationAmount = MeasuresTillSleep;
            }
            if (this.calculationAmount == 0)
            {
                this.allowInteraction = true;
                this.calculationAmount = MeasuresTillSleep;
                this.despawnTimeCheck = this.despawnTimeout;
            }
        }
        // Updated in both modes, so each stillness check compares against the previous frame only.
        this.lastPosition = this.transform.position;
    }

    private void OnDrawGizmos()
    {
        if (this.allowInteraction)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(this.transform.position, 0.5f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!this.allowInteraction)
        {
            return;
        }
        if (other.tag == Config.PlayerTag)
        {
            this.allowInteraction = false;
            Vector3 direction = (this.transform.position - other.transform.position).normalized;
            // The launch adds an upward velocity of 50 plus 150 along the unit direction pointing
            // away from the player's position.
            Vector3 force = Vector3.up * Config.RagdollOffTheGroundPower + direction * Config.RagdollPushPower;
            this.GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);
        }
    }
}
