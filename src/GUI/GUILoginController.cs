/*
 * Shows a login waiting screen. A background image spins endlessly while the screen is enabled,
 * and once VkController reports a login the game process moves to the menu.
 */
using System.Collections;

using DG.Tweening;

using net.priririx.Lang;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace net.priririx.chumpyjump.GUI
{
    public class GUILoginController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectPersBack;

        private Tween spin;

        private void OnEnable()
        {
            // Unsubscribed in OnDisable, where the tween is also killed, so a disabled screen
            // neither reacts to logins nor keeps spinning.
            VkController.Instance.OnLoginGame += LoggedInHandler;

            // Rotates 90 degrees every 3 seconds, and the incremental loop keeps adding to the
            // angle until the screen is disabled.
            spin = rectPersBack.DOLocalRotate(new Vector3(0, 0, 90), 3f).SetLoops(-1, LoopType.Incremental);

            StartCoroutine(PlayGufgufClip());
        }

        private void OnDisable()
        {
            VkController.Instance.OnLoginGame -= LoggedInHandler;
            spin.Kill();
        }

        private void LoggedInHandler(bool data)
        {
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
        }

        private IEnumerator PlayGufgufClip()
        {
            yield return new WaitForSeconds(0.5f);

            // The clip plays only if the process is still on the login screen after the
            // half-second wait.
            if (GameResourcesManager.Instance.Process == GameProcess.VkLoginScreen)
                AudioManager.Instance.PlayCharacterClip(GameResourcesManager.Instance.PlayerTemplates[1].clip);
        }
    }
}
