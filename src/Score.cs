/*
 * Puts the total score from SaveManager into the attached TextMesh on start. On the very first
 * open it activates the Google Play Games platform and authenticates. On later starts it reports
 * the score only if the user is already authenticated. Auth and ScoreSubmitted chain reporting and
 * showing the leaderboard.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class Score : MonoBehaviour
{

    private void Start()
    {
        GetComponent<TextMesh>().text = SaveManager.score.ToString();

        // isFirstOpen is true only on its first read ever, so authentication is attempted just
        // once.
        if(SaveManager.isFirstOpen)
        {
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool authenticated) => { });
        }
        else
        {
            if(Social.localUser.authenticated)
                Social.ReportScore(SaveManager.score, "YOUR_LEADERBOARD_ID", (bool success) => { });
        }
    }

    void ScoreSubmitted(bool success)
    {
        if (!success)
        {
            Debug.LogWarning("Failed to submit score");
            return;
        }
        GameCenterPlatform.ShowLeaderboardUI("red_leaders", TimeScope.AllTime);
    }

    void Auth(bool success)
    {
        if (success)
        {
            Social.ReportScore(SaveManager.score, "red_leaders", ScoreSubmitted);
        }
        else
        {
            Debug.Log("Failed to report score");
        }
    }
}
