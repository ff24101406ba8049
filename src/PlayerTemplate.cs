/*
 * Describes one player character offered for purchase: its prefab, two sprites, price, owned flag
 * and sound.
 */
using UnityEngine;

namespace net.priririx.chumpyjump
{
    [System.Serializable]
    public struct PlayerTemplate
    {
        public int id;
        public GameObject templatePlayer;
        public Sprite activeSprite;
        public Sprite notActiveSprite;
        public bool isBuy;
        public string name;
        public int cost;
        public AudioClip clip;
    }
}
