// Stand-in for the VK social network SDK: signing in reads the user's friends from
// vk_friends.csv beside it, avatars arrive one by one afterwards, invites are printed and kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using net.priririx.chumpyjump.WWWRequest;
using UnityEngine;

namespace net.priririx.chumpyjump.WWWRequest
{
    public class VkProfile
    {
        public int VkId;
        public string FirstName;
        public string LastName;
        public Sprite Avatar;
        public int BestScore;
    }
}

namespace net.priririx.chumpyjump
{
    public class VkController : MonoBehaviour
    {
        public static VkController Instance { get; private set; }

        public event Action<bool> OnLoginGame;

        public readonly List<VkProfile> FriendsInGame = new List<VkProfile>();
        public readonly List<VkProfile> FriendsNotInGame = new List<VkProfile>();
        public readonly List<int> Invited = new List<int>();

        private void Awake()
        {
            Instance = this;
        }

        public void Login()
        {
            FriendsInGame.Clear();
            FriendsNotInGame.Clear();
            foreach (string[] f in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "vk_friends.csv")).Skip(1).Select(l => l.Split(';')))
            {
                VkProfile friend = new VkProfile { VkId = int.Parse(f[0]), FirstName = f[1], LastName = f[2], BestScore = int.Parse(f[3]) };
                (f[4] == "yes" ? FriendsInGame : FriendsNotInGame).Add(friend);
            }
            Debug.Log($"VK: signed in, {FriendsInGame.Count} friends play, {FriendsNotInGame.Count} do not");
            StartCoroutine(LoadAvatars());
            OnLoginGame?.Invoke(true);
        }

        public void LogOut()
        {
            FriendsInGame.Clear();
            FriendsNotInGame.Clear();
            Debug.Log("VK: signed out");
        }

        public void InviteFriends(int vkId, object[] data)
        {
            Invited.Add(vkId);
            Debug.Log("VK: invite sent to " + vkId);
        }

        private IEnumerator LoadAvatars()
        {
            foreach (VkProfile friend in FriendsInGame.Concat(FriendsNotInGame).ToList())
            {
                yield return new WaitForSeconds(0.5f);
                friend.Avatar = new Sprite { name = "avatar " + friend.VkId };
            }
        }
    }
}
