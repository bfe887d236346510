using UnityEngine;

public class LeaderboardManager : MonoBehaviour {
    public void ShowLeaderboardUI() {
        ShowWhenSignedIn(Social.ShowLeaderboardUI);
    }

    public void ShowAchievementUI() {
        ShowWhenSignedIn(Social.ShowAchievementsUI);
    }

    // signs the user in first when needed; nothing shows when sign-in fails
    private void ShowWhenSignedIn(System.Action show) {
        if (Social.localUser.authenticated) {
            show();
        } else {
            Social.localUser.Authenticate(success => {
                if (success) {
                    show();
                }
            });
        }
    }
}
