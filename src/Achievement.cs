/*
 * Tracks one goal as an integer progress measured against a target count, but stores only a
 * complete or incomplete flag under a PlayerPrefsExt bool key. Step adds one and saves once the
 * target is reached, and DoComplete jumps straight to the target. Load rebuilds progress as either
 * count or zero, so partial progress does not survive Reset or a reload.
 */
using UnityEngine;

public class Achievement : MonoBehaviour
{
    public int progress { get; private set; }
    public string displayName;
    public AchievementType type;
    public ScoringObjectType[] scoringObjects;
    public int count;
    public PlayerPrefsExt.PrefKeys linkedPrefKey;
    public string iOSIDFree = string.Empty;
    public string iOSIDPro = string.Empty;

    public void Step()
    {
        this.progress += 1;
        if (this.complete)
        {
            this.Save();
        }
    }

    public void Reset()
    {
        this.progress = 0;
        this.Load();
    }

    public void DoComplete()
    {
        this.progress = this.count;
        this.Save();
    }

    public bool complete
    {
        get
        {
            // Uses >= so steps beyond count still read as complete; a count of zero or less makes
            // even a fresh achievement complete.
            return this.progress >= this.count;
        }
    }

    public string id
    {
        get
        {
            return this.iOSIDFree;
        }
    }

    public void Load()
    {
		bool complete = PlayerPrefsExt.GetBool(this.linkedPrefKey, false);
		if (complete) {
			this.progress = this.count;
		}
		else {
			this.progress = 0;
		}
		Debug.Log("Achievement > " + this.type + " is " + (complete ? "complete" : "uncomplete"));
    }

    public void Save()
    {
		PlayerPrefsExt.SetBool(this.linkedPrefKey, this.complete);
    }

    public enum AchievementType
    {
        Ring,
        Giraffe,
        Rhino,
        Zebra,
        Elephant,
        FreeAnimals,
        Car,
        Pedestrian,
        Military,
        Unused0,
        Unused1,
        Unused2,
        Unused3,
        Unused4,
        WildAnimals
    }
}
