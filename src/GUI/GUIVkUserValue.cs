/// <summary>
/// @file GUIVkUserValue.cs
/// @brief Script for gui user values. Used for GUIVkFriends.
/// @version Unity 5.6.2f1
/// </summary>

using UnityEngine;
using System.Collections;
using net.priririx.chumpyjump.WWWRequest;
using net.priririx.Lang;

namespace net.priririx.chumpyjump.GUI
{
    /// <summary>
    /// Control for gui elements of user vk values.
    /// </summary>
    public class GUIVkUserValue : MonoBehaviour
    {
        /// <summary>
        /// Label of position.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text positionLabel;
        /// <summary>
        /// Label of first name.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text firstNameLabel;
        /// <summary>
        /// Label of surname.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text secondNameLabel;

        /// <summary>
        /// Avatar sprite of user.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Image avatarSprite;

        /// <summary>
        /// Invite button.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Button inviteButton;

        /// <summary>
        /// Best score label.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text bestScoreLabel;

        /// <summary>
        /// Popup window for confirming an invite.
        /// </summary>
        private GUIPopupWindow popupWindow;

        /// <summary>
        /// Vk profile of user.
        /// </summary>
        private VkProfile vkProfile;

        /// <summary>
        /// VK Controller.
        /// </summary>
        private VkController vkController;

        private bool isNeedCheckAvatar;         ///< Does avatar need to check

        private bool isCheckLevelValue;          ///< Does level need to check

        private float timeIsNeedCheckAvatar;    ///< Time for next check avatar
        private float timeIsNeedCheckBestScore; ///< Time for next check best score
        private float attempsIsNeedCheckAvatar; ///< Attemps for next check avatar
        private float attempsIsNeedCheckBestScore; ///< Attemps for next check best score

        /// <summary>
        /// Update in when does it works.
        /// Checks avatar for a while.
        /// </summary>
        private void Update()
        {
            if (isNeedCheckAvatar)
            {
                timeIsNeedCheckAvatar += Time.deltaTime;

                // The profile is checked once per second, not every frame. The timer is reset
                // after every check, whether or not the avatar has arrived.
                if(timeIsNeedCheckAvatar >= 1)
                {
                    if (vkProfile.Avatar != null)
                    {
                        avatarSprite.sprite = vkProfile.Avatar;
                        isNeedCheckAvatar = false;
                    }
                    else
                    {
                        attempsIsNeedCheckAvatar++;
                        // Gives up when the attempt count reaches 6, so about six seconds after
                        // polling starts.
                        if (attempsIsNeedCheckAvatar > 5)
                        {
                            isNeedCheckAvatar = false;
                            attempsIsNeedCheckAvatar = 0;
                        }
                    }

                    timeIsNeedCheckAvatar = 0;
                }
            }
        }

        /// <summary>
        /// Checks avatar in OnEnable.
        /// </summary>
        private void OnEnable()
        {
            // Re-enabling a row whose avatar is still missing restarts polling with a fresh set of
            // attempts. Update does not run while the row is disabled.
            if(vkProfile != null && vkProfile.Avatar == null)
            {
                timeIsNeedCheckAvatar = 0;
                attempsIsNeedCheckAvatar = 0;
                isNeedCheckAvatar = true;
            }
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Set vkProfile ang gui elements.
        /// </summary>
        /// <param name="vkFr">Vk profile of a friend.</param>
        /// <param name="isInGame">Is user in a game.</param>
        /// <param name="vkCont">VkController for vk actions.</param>
        public void SetFriendValues(VkProfile vkFr, bool isInGame, VkController vkCont)
        {
            // The first child of the invite button must carry a Text component, since its label is
            // set here and again when inviting.
            inviteButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = LanguageManager.Instance.GetText("FriendsScreen", "Invite");
            vkProfile = vkFr;

            firstNameLabel.text = vkFr.FirstName.ToUpper();
            secondNameLabel.text = vkFr.LastName.ToUpper();

            vkController = vkCont;

            // When the avatar has not arrived yet, Update polls the profile and sets it later.
            if (vkFr.Avatar == null)   //Try to set avatar if avatar doesnt exist
            {
                isNeedCheckAvatar = true;
            }
            else
            {
                avatarSprite.sprite = vkProfile.Avatar;
            }

            // Friends already in the game show their best score. The others get the invite button
            // instead.
            if (isInGame)   //If in game
            {
                bestScoreLabel.gameObject.SetActive(true);
                inviteButton.gameObject.SetActive(false);

                bestScoreLabel.text = vkProfile.BestScore.ToString();
            }
            else    //if Not in game
            {
                bestScoreLabel.gameObject.SetActive(false);
                inviteButton.gameObject.SetActive(true);

                // The names are upper-cased when the listener is added and reused by the popup
                // message.
                inviteButton.onClick.AddListener(() => ShowPopupInviteFriend(vkFr.FirstName.ToUpper(), vkFr.LastName.ToUpper())); //Add listener to button
            }
        }

        /// <summary>
        /// Set popup window instance.
        /// </summary>
        /// <param name="pWindow">Popup window.</param>
        public void SetGUIPopupWindowInstance(GUIPopupWindow pWindow)
        {
            popupWindow = pWindow;
        }

        /// <summary>
        /// Show popup for confirming invite of a friend.
        /// </summary>
        /// <param name="firstName">First name of a friend.</param>
        /// <param name="secondName">Surname of a friend.</param>
        private void ShowPopupInviteFriend(string firstName, string secondName)
        {
            popupWindow.gameObject.SetActive(true);
            popupWindow.MessageLabel.text = LanguageManager.Instance.Format("FriendsScreen", "InviteMessagePopup", firstName, secondName);

            // The popup is shared through SetGUIPopupWindowInstance, so old listeners are cleared
            // and Yes and No act only for the row that opened it last.
            popupWindow.NoButton.onClick.RemoveAllListeners();
            popupWindow.NoButton.onClick.AddListener(() => popupWindow.gameObject.SetActive(false));

            popupWindow.YesButton.onClick.RemoveAllListeners();
            popupWindow.YesButton.onClick.AddListener(() =>
            {
                // The popup is hidden before the invite is sent, so it closes even if sending
                // fails.
                popupWindow.gameObject.SetActive(false);
                OnClickInviteButton();
            });
        }

        /// <summary>
        /// Invite friend and lock invite button.
        /// </summary>
        private void OnClickInviteButton()
        {
            // The button itself is handed to the controller inside the object array along with the
            // friend's id.
            vkController.InviteFriends(vkProfile.VkId, new object[] { inviteButton });
            // Disabled at once so a second click cannot send another invite. The label switches to
            // the localized "Inviting" text.
            inviteButton.interactable = false;
            inviteButton.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = LanguageManager.Instance.GetText("FriendsScreen", "Inviting");
        }

        /// <summary>
        /// Wait for avatar of a friend for a while and set it.
        /// </summary>
        private IEnumerator CheckFriendAvatar()
        {
            // Waits at most five one-second steps, then sets the avatar only if it has arrived.
            int count = 0;
            while (vkProfile.Avatar == null && count < 5)
            {
                count++;
                yield return new WaitForSeconds(1f);
            }

            if (vkProfile.Avatar != null)
            {
                avatarSprite.sprite = vkProfile.Avatar;
            }
        }
    }
}
