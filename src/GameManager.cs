using UnityEngine;

namespace net.priririx.chumpyjump
{
    /// <summary>
    /// The run in the Game scene.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Resumes the run from its checkpoint after a watched video.
        /// </summary>
        public void ContinueGame()
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Active);
        }
    }
}
