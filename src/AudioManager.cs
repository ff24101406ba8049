using UnityEngine;

namespace net.priririx.chumpyjump
{
    public class AudioManager
    {
        public static AudioManager Instance { get; } = new AudioManager();

        /// <summary>
        /// Plays the character's clip unless sound is switched off.
        /// </summary>
        public void PlayCharacterClip(AudioClip clip)
        {
            if (GameResourcesManager.Instance.IsSoundEnable)
            {
                AudioSource.PlayClipAtPoint(clip, Vector3.zero);
            }
        }
    }
}
