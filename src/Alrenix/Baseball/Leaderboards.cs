using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Submits the record distance to the platform leaderboard, signing the player in first when
    /// needed.
    /// </summary>
    public class Leaderboards : MonoBehaviour
    {
        public static Leaderboards instance;
        public string leaderboardID = "distance";

        private void Awake()
        {
            instance = this;
        }

        public void SubmitScore(long score)
        {
            if (Social.localUser.authenticated)
            {
                Report(score);
            }
            else
            {
                Social.localUser.Authenticate(success => { if (success) Report(score); });
            }
        }

        private void Report(long score)
        {
            Social.ReportScore(score, leaderboardID, success => Debug.Log("Score " + score + " submitted: " + success));
        }
    }
}
