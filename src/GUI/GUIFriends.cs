/*
 * Rebuilds the list each time the object is enabled. Rows from the last time are destroyed, then
 * one row per friend is cloned from friendTemplate, in-game friends first, placed under content
 * and given the canvas's popup window and its profile. The rows list keeps the clones so the next
 * enable can remove them.
 */
using System.Collections.Generic;
using net.priririx.chumpyjump.WWWRequest;
using UnityEngine;

namespace net.priririx.chumpyjump.GUI
{
    /// <summary>
    /// Friends list: every time it opens, a row per VK friend, those who play first.
    /// </summary>
    public class GUIFriends : MonoBehaviour
    {
        [SerializeField]
        private RectTransform content;
        [SerializeField]
        private GUIVkUserValue friendTemplate;

        private readonly List<GUIVkUserValue> rows = new List<GUIVkUserValue>();

        private void OnEnable()
        {
            foreach (GUIVkUserValue row in rows)
            {
                Destroy(row.gameObject);
            }
            rows.Clear();

            GUIPopupWindow popupWindow = FindObjectOfType<GUIController>().PopupWindow;
            AddRows(VkController.Instance.FriendsInGame, true, popupWindow);
            AddRows(VkController.Instance.FriendsNotInGame, false, popupWindow);
        }

        private void AddRows(List<VkProfile> friends, bool isInGame, GUIPopupWindow popupWindow)
        {
            foreach (VkProfile friend in friends)
            {
                GUIVkUserValue row = Instantiate(friendTemplate);
                // false keeps the template's local layout instead of its world position.
                row.transform.SetParent(content.transform, false);
                row.SetGUIPopupWindowInstance(popupWindow);
                row.SetFriendValues(friend, isInGame, VkController.Instance);
                rows.Add(row);
            }
        }
    }
}
