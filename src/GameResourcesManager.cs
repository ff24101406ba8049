using System;
using UnityEngine;

namespace net.priririx.chumpyjump
{
    /// <summary>
    /// The game's state, kept across scene loads: the current process, scores, coins, settings and
    /// the character templates. Each setter raises its event so the panels can follow.
    /// </summary>
    public class GameResourcesManager : MonoBehaviour
    {
        public static GameResourcesManager Instance { get; private set; }

        /// <summary>
        /// True when there is no manager, or it has been destroyed.
        /// </summary>
        public static bool IsNull
        {
            get { return !Instance; }
        }

        public event Action<GameProcess> OnChangeGameProcess;
        public event Action<int> OnChangeBestScore;
        public event Action<int> OnChangeTotalMoney;
        public event Action<bool> OnChangeSoundState;
        public event Action<bool> OnChangeMusicState;
        public event Action<bool> OnNoAdsChangeState;

        [SerializeField]
        private PlayerTemplate[] playerTemplates;

        private GameProcess process = GameProcess.VkLoginScreen;
        private GameProcess prevProcess = GameProcess.VkLoginScreen;
        private int bestScore;
        private int totalMoney;
        private bool isSoundEnable = true;
        private bool isMusicEnable = true;
        private bool isNoAds;

        public GameProcess Process
        {
            get { return process; }
        }

        public int Score { get; set; }
        public int CheckpointScore { get; set; }
        public int CountRestartGame { get; set; }

        public int BestScore
        {
            get { return bestScore; }
            set
            {
                bestScore = value;
                OnChangeBestScore?.Invoke(value);
            }
        }

        public int TotalMoney
        {
            get { return totalMoney; }
            set
            {
                totalMoney = value;
                OnChangeTotalMoney?.Invoke(value);
            }
        }

        public bool IsSoundEnable
        {
            get { return isSoundEnable; }
            set
            {
                isSoundEnable = value;
                OnChangeSoundState?.Invoke(value);
            }
        }

        public bool IsMusicEnable
        {
            get { return isMusicEnable; }
            set
            {
                isMusicEnable = value;
                OnChangeMusicState?.Invoke(value);
            }
        }

        public bool IsNoAds
        {
            get { return isNoAds; }
            set
            {
                isNoAds = value;
                OnNoAdsChangeState?.Invoke(value);
            }
        }

        /// <summary>
        /// Templates are indexed by their id.
        /// </summary>
        public PlayerTemplate[] PlayerTemplates
        {
            get { return playerTemplates; }
        }

        public int CurrentPlayerTemplateId { get; set; }

        public PlayerTemplate CurrentPlayerTemplate
        {
            get { return playerTemplates[CurrentPlayerTemplateId]; }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public GameProcess GetPrevGameProcess()
        {
            return prevProcess;
        }

        /// <summary>
        /// The event is raised even when the process does not change.
        /// </summary>
        public void ChangeGameProcess(GameProcess newProcess)
        {
            prevProcess = process;
            process = newProcess;
            OnChangeGameProcess?.Invoke(newProcess);
        }

        /// <summary>
        /// Pays for the template when the coins cover its cost and writes the purchase back into
        /// the array, since PlayerTemplate is a struct.
        /// </summary>
        public bool BuyPlayerTemplate(int id)
        {
            if (TotalMoney < playerTemplates[id].cost)
            {
                return false;
            }

            TotalMoney -= playerTemplates[id].cost;
            playerTemplates[id].isBuy = true;
            return true;
        }
    }
}
