/*
 * Switches a popup between a single-confirm layout and a yes/no layout by toggling which buttons
 * are active. The label and buttons are public, so callers set text and listeners directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace net.priririx.chumpyjump.GUI
{
    public class GUIPopupWindow : MonoBehaviour
    {

        [SerializeField]
        public Text MessageLabel;
        [SerializeField]
        public Button YesButton;
        [SerializeField]
        public Button NoButton;
        [SerializeField]
        public Button OneYesButton;

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Shows only OneYesButton. Call OneButtonPopupWindowDeactivate to restore the yes/no pair
        /// and hide it again.
        /// </summary>
        public void OneButtonPopupWindowActivate()
        {
            YesButton.gameObject.SetActive(false);
            NoButton.gameObject.SetActive(false);
            OneYesButton.gameObject.SetActive(true);
        }
        public void OneButtonPopupWindowDeactivate()
        {
            YesButton.gameObject.SetActive(true);
            NoButton.gameObject.SetActive(true);
            OneYesButton.gameObject.SetActive(false);
        }
        public void TwoButtonPopupWindowActivate()
        {
        }
        public void TwoButtonPopupWindowDeactivate()
        {
        }
    }
}
