/// <summary>
/// Counts hits on one scoring-object type toward the task amount. Activate subscribes to the game
/// manager's hit event and Deactivate unsubscribes, both only when a game root exists, so
/// Deactivate should follow each Activate.
/// </summary>
public class KillTask : Task {
    public ScoringObjectType scoringObjectTarget;
    public override void Activate() {
        base.Activate();
        if (GameRoot.instance != null) {
            GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
        }
    }
    private void HandleonHitScoringObject(ScoringObject objectRef, int score) {
        if (objectRef.objectType == scoringObjectTarget) {
            // Each matching hit adds one; UpdateProgress ignores calls after the task is complete.
            UpdateProgress(progress + 1);
        }
    }
    public override void Deactivate() {
        base.Deactivate();
        if (GameRoot.instance != null) {
            GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
        }
    }
    public override string GetStringData() {
        string targetName = System.Enum.GetName(typeof(ScoringObjectType), scoringObjectTarget);
        // An amount of 3 gives "Destroy 3 <name>", and an amount of 1 or less drops the number.
        if (amount > 1) {
            return string.Format("Destroy {0} {1}", amount.ToString("D"), targetName);
        }
        return string.Format("Destroy {0}", targetName);
    }
}
