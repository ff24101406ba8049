// Stand-in for the leaderboard service: it prints what it would show.
using UnityEngine;

namespace net.priririx.GameServices
{
    public class GameServicesIntegration
    {
        public static GameServicesIntegration Instance { get; } = new GameServicesIntegration();

        public void ShowRating()
        {
            Debug.Log("Leaderboard: showing the best scores");
        }
    }
}
