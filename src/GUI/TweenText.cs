/// <summary>
/// @file TweenText.cs
/// @brief Script for tweening of gui text label.
/// @version Unity 5.6.2f1
/// </summary>

using UnityEngine;
using net.priririx.Lang;

namespace net.priririx.chumpyjump.GUI
{
    /// <summary>
    /// Control tweening of gui text label.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class TweenText : MonoBehaviour
    {
        /// <summary>
        /// Text label of this gui text.
        /// </summary>
        private UnityEngine.UI.Text textLabel;
        /// <summary>
        /// Default text which shoul be tweened.
        /// </summary>
        private string defaultText;

        /// <summary>
        /// Name of text section in dictionary XML.
        /// </summary>
        [SerializeField]
        private string section;
        /// <summary>
        /// Key for text which should be tweened.
        /// </summary>
        [SerializeField]
        private string key;

        /// <summary>
        /// String which will be added at the end of text.
        /// </summary>
        [SerializeField]
        private string addingChar = ".";
        /// <summary>
        /// Interval of update text.
        /// </summary>
        [SerializeField]
        private float interval = 1f;

        /// <summary>
        /// Count of adding char changes.
        /// From zero to three.
        /// </summary>
        private int countAddingChars;

        /// <summary>
        /// Set default text.
        /// Inkove repeating UpdateText function.
        /// </summary>
        void Start()
        {
            textLabel = GetComponent<UnityEngine.UI.Text>();
            // The text is read once in Start, so the animation keeps the language that was active
            // then.
            defaultText = LanguageManager.Instance.GetText(section, key);

            // Called by name, so renaming UpdateText silently stops the animation. A delay of 0
            // shows the plain text immediately.
            InvokeRepeating("UpdateText", 0f, interval);
        }

        /// <summary>
        /// Update text text with "." for example.
        /// </summary>
        private void UpdateText()
        {
            // With "Loading" and "." the label cycles "Loading", "Loading.", "Loading..",
            // "Loading...", one step per interval.
            switch (countAddingChars)
            {
                case 0:
                    textLabel.text = defaultText;
                    break;
                case 1:
                    textLabel.text = defaultText + addingChar;
                    break;
                case 2:
                    textLabel.text = defaultText + addingChar + addingChar;
                    break;
                case 3:
                    textLabel.text = defaultText + addingChar + addingChar + addingChar;
                    break;
            }
            // Wraps from 3 back to 0, so no other value is ever reached.
            countAddingChars = countAddingChars == 3 ? 0 : countAddingChars + 1;
        }
    }
}
