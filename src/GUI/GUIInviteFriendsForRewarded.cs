using UnityEngine;

namespace net.priririx.chumpyjump.GUI
{
    /// <summary>
    /// Offer to invite friends for a reward, switched on and off by GUIController.
    /// </summary>
    public class GUIInviteFriendsForRewarded : MonoBehaviour
    {
    }
}
