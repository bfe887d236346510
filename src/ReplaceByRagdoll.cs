/*
 * Swaps an object for a ragdoll prefab when it dies or is struck. It listens for onDeath on an
 * optional parent DamageManager and on its own, and it reacts to trigger contact from the player
 * or a fast rigidbody. ReplaceNow spawns the ragdoll, copies the source material, pushes it,
 * reports sound and score through GameRoot, removes the death handlers and kills its own
 * DamageManager. Unless manualDestroy is set, it then destroys this object. The alreadyReplaced
 * flag limits the swap to once per enable.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ReplaceByRagdoll : MonoBehaviour {
    public GameObject ragdoll;
    public Renderer sourceRenderer;
    public bool matchParent = true;
    public bool manualDestroy;
    private bool alreadyReplaced;
    public DamageManager parentObject;
    private DamageManager selfDamageManager;

    private void OnEnable() {
        if(this.parentObject != null) {
            this.parentObject.onDeath += this.HandleonDeath;
        }
        this.selfDamageManager = GetComponent<DamageManager>();
        if(this.selfDamageManager != null) {
            this.selfDamageManager.onDeath += this.HandleonDeath;
        }
        // Cleared on every enable, so a re-enabled object can be replaced again.
        this.alreadyReplaced = false;
    }

    private void OnDisable() {
        if(this.parentObject != null) {
            this.parentObject.onDeath -= this.HandleonDeath;
        }
        if(this.selfDamageManager != null) {
            this.selfDamageManager.onDeath -= this.HandleonDeath;
        }
    }

    private void HandleonDeath(GameObject target) {
        // A death with no contact pushes the ragdoll straight up.
        this.ReplaceNow(Vector3.up);
    }

    private void OnTriggerEnter(Collider other) {
        if(this.alreadyReplaced) {
            return;
        }
        // Player contact always triggers the swap; any other collider needs a Rigidbody moving
        // faster than 5 units per second.
        if(other.gameObject.tag == Config.PlayerTag || other.GetComponent<Rigidbody>() != null && other.GetComponent<Rigidbody>().velocity.magnitude > 5f) {
            ReplaceNow((this.transform.position - other.transform.position).normalized);
        }
    }

    public void ReplaceNow(Vector3 pushDirection)
    {
        if (this.alreadyReplaced) {
            return;
        }
        this.alreadyReplaced = true;
        GameObject ragdollObject = Instantiate(this.ragdoll);
        if (this.matchParent) {
            ragdollObject.transform.parent = this.transform.parent;
            // The prefab's spawned position serves as an offset added to this object's world
            // position, and the rotation stays as instantiated.
            ragdollObject.transform.position = ragdollObject.transform.position + this.transform.position;
        }
        else {
            ragdollObject.transform.rotation = this.transform.rotation;
            ragdollObject.transform.position = this.transform.position;
        }
        ragdollObject.GetComponent<Renderer>().material = this.sourceRenderer.material;
        Vector3 force = pushDirection * Config.RagdollPushPower;
        ragdollObject.GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);
        if(GameRoot.instance != null && this.GetComponent<Collider>() != null) {
            GameRoot.Sound.GenerateSoundForCollider(this.GetComponent<Collider>(), this.transform.position);
            GameRoot.Game.HitScoringObject(ragdollObject.GetComponent<ScoringObject>());
        }
        if(parentObject != null) {
            this.parentObject.onDeath -= this.HandleonDeath;
        }
        if(selfDamageManager != null) {
            // The handler is removed before Kill, so any onDeath that Kill raises no longer
            // reaches this component.
            this.selfDamageManager.onDeath -= this.HandleonDeath;
            selfDamageManager.Kill();
        }
        // With manualDestroy this object stays in place with its DamageManager killed, and
        // removing it is left to other code.
        if(this.manualDestroy) {
            return;
        }
        Destroy(base.gameObject);
    }
}
