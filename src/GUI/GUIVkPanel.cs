using UnityEngine;

namespace net.priririx.chumpyjump.GUI
{
    /// <summary>
    /// VK panel, switched on and off by GUIController.
    /// </summary>
    public class GUIVkPanel : MonoBehaviour
    {
    }
}
