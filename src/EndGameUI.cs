/*
 * Fills in and shows the end-of-mission panel from an end type and a score. The score first lights
 * up to three star objects, and the end type then picks the result text, whether the stars or the
 * numeric score label is visible, and whether the next-mission button is enabled. The panel's own
 * GameObject is activated last, after every field is set.
 */
using UnityEngine;

public class EndGameUI : MonoBehaviour
{
    public GameObject[] stars;
    public UILabel resultLabel;
    public UIButton nextMissionButton;
    public UILabel scoreLabel;
    public GameObject starsContainer;

    public void ShowResult(GameManager.EndGameType endType, int score) {
        // Star i is active when score > i, so a score of 2 lights stars 0 and 1, and any score
        // above 3 still lights only three.
        for(int starIndex = 0; starIndex < 3; ++starIndex) {
            this.stars[starIndex].SetActive(score > starIndex);
        }
        switch (endType) {
            case GameManager.EndGameType.Die:
            this.resultLabel.text = "You died, please try again";
            this.scoreLabel.gameObject.SetActive(false);
            this.starsContainer.gameObject.SetActive(true);
            this.UpdateNextMissionButton();
            break;
            // Reset changes only the result text; the score label, stars and next-mission button
            // keep whatever state the scene or earlier calls left them in.
            case GameManager.EndGameType.Reset:
            this.resultLabel.text = "Mission reset";
            break;
            case GameManager.EndGameType.Win:
            this.scoreLabel.gameObject.SetActive(false);
            this.starsContainer.gameObject.SetActive(true);
            // A Win with a score of 0 or below matches none of these branches and keeps the
            // previous result text.
            if (score == 1) {
                this.resultLabel.text = "Glad you escaped the mission alive!";
            } else if (score == 2) {
                this.resultLabel.text = "Good job, try to complete all tasks!";
            } else if (score >= 3) {
                this.resultLabel.text = "Mission success, you're a hero!";
            }
            this.UpdateNextMissionButton();
            break;
            case GameManager.EndGameType.FreePlay:
            this.scoreLabel.gameObject.SetActive(true);
            this.starsContainer.gameObject.SetActive(false);
            this.scoreLabel.text = score.ToString("N0");
            this.resultLabel.text = "Free play complete, good job!";
            this.nextMissionButton.isEnabled = false;
            break;
        }
        base.gameObject.SetActive(true);
    }

    private void UpdateNextMissionButton() {
        GameManager.MapType nextMission = GameRoot.Game.GetNextMission();
        // Enabled only when GameManager reports a next mission other than None.
        this.nextMissionButton.isEnabled = nextMission != GameManager.MapType.None;
    }
}
