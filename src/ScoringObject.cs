using UnityEngine;

public class ScoringObject : MonoBehaviour {

	public ScoringObjectType objectType;

	public GameObject hitEffect;			// effect instantiated on hit

	public Vector3 effectOffset = Vector3.zero; // offset for hit effect

	/// <summary>
	/// Caps hit effects to one per hitEffectCooldown seconds, however often the object is hit.
	/// </summary>
	public float hitEffectCooldown = 1f;	// cooldown for effect instance
	private float effectCooldownTimer;		// cooldown timer for effect instance

	public bool useTagFilter;				// only gameobjects with given tag can activate this
	public string[] tagFilter;				// array of tags to be used with tag filter

	public bool destroyOnActivate;			// destroy this object when hit with given object
	public bool oneTimeActivation;
	public bool disableOnActivate;
	private bool activated;

	/// <summary>
	/// Subscribing in OnEnable and unsubscribing in OnDisable keeps one handler while enabled, and
	/// reactivation resets one-time use.
	/// </summary>
	void OnEnable(){
		DamageManager dm = GetComponent<DamageManager>();
		if (dm != null){
			dm.onDeath += HandleonDeath;
		}
		activated = false;
	}

	void OnDisable(){
		DamageManager dm = GetComponent<DamageManager>();
		if (dm != null){
			dm.onDeath -= HandleonDeath;
		}
	}

	void HandleonDeath (GameObject target)
	{
		Debug.Log("ScoringObject > dead");
		if (GameRoot.instance != null){
			GameRoot.Game.DestroyedScoringObject(this);
		}
	}

	void OnTriggerEnter(Collider other){
		ActivateScoringObject(other, transform.position);
	}

	void OnCollisionEnter(Collision collision){
		// Only the first contact point places the sound and effect.
		ActivateScoringObject(collision.collider, collision.contacts[0].point);
	}

	void ActivateScoringObject(Collider other, Vector3 position){
		// oneTimeActivation stops scoring after the first hit until the object is enabled again.
		if (GameRoot.instance == null || (oneTimeActivation && activated) ){
			return;
		}

		if (!useTagFilter || (useTagFilter && ProcessTagFilter(other.tag))){
			// generate sound
			GameRoot.Sound.GenerateSoundForCollider(GetComponent<Collider>(), position);
			// add score
			GameRoot.Game.HitScoringObject(this);
			// Set even without oneTimeActivation; it only matters when that flag is on.
			activated = true;

			// instantiate effect
			if (hitEffect != null){
				// instantiate effect
				if (Time.time - effectCooldownTimer >= hitEffectCooldown){
					GameObject effect = Instantiate(hitEffect);
					effect.transform.position = position + effectOffset;
					effectCooldownTimer = Time.time;
				}
			}


			// Disabling runs OnDisable, which unsubscribes from the damage manager before any
			// destroy.
			if (disableOnActivate){
				gameObject.SetActive(false);
			}
			if (destroyOnActivate){
				Destroy(gameObject);
			}
		}
	}

	// returns true if one of the tag chars matches the given tag
	bool ProcessTagFilter(string targetTag){
		// Matching needs an exact, case-sensitive tag.
		for (int i = 0, j = tagFilter.Length; i < j; i++){
			if (tagFilter[i] == targetTag){
				return true;
			}
		}
		return false;
	}

	static public string GetObjectNameByType(ScoringObjectType objectType){
		return "Something";
	}

	static public int GetScoreForObject(ScoringObjectType objectType){
		return 1;
	}
}
