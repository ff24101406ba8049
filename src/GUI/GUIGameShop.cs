/*
 * Drives a 3D character preview shop. It shows one player template at a time as a live object in
 * the scene, fills the title and the buy, not-buy and select controls from that template's data,
 * and keeps the money label in step through the manager's change event. OnEnable picks the
 * starting index from the selected template before Start builds the cache and spawns the
 * character. Each frame Update drags a textured ground plane along with the shown character, and
 * LateUpdate recycles road pieces ahead of it so the character appears to move along an endless
 * road.
 */
using System;
using net.priririx.Lang;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections.Generic;

using net.priririx.ads;

namespace net.priririx.chumpyjump.GUI
{
    public class GUIGameShop : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField]
        private Text titleWindowLabel;
        [SerializeField]
        private Button leftButton;
        [SerializeField]
        private Button rightButton;
        [SerializeField]
        private GameObject buyButton;
        [SerializeField]
        private Text buyButtonText;
        [SerializeField]
        private GameObject notBuyButton;
        [SerializeField]
        private Text notBuyButtonText;
        [SerializeField]
        private GameObject selectButton;
        [SerializeField]
        private Text alreadySelectedText;

        [SerializeField]
        private Text totalMoneyText;

        public Transform[] roadObjects;
        public Transform groundObject;
        /// <summary>
        /// The road piece currently furthest ahead. LateUpdate measures the character's distance to
        /// it and replaces it with each recycled piece.
        /// </summary>
        public Transform nextRoadSection;

        /// <summary>
        /// Characters already instantiated, keyed by template index, so revisiting a template
        /// reactivates the cached object instead of spawning another.
        /// </summary>
        private Dictionary<int, GameObject> shopTemplates;

        private int currentPlayerTemplateIndex;
        private int currentGameTemplateIndex;

        private Vector3 playerPos;
        private Vector3 playerPrevPos;

        int index = 0;
        GameObject currPlayer;
        float prevPositionX;
        bool isPointerDown;

        private void OnEnable()
        {
            // OnEnable runs before Start, so the first template shown is the one currently
            // selected in GameResourcesManager.
            currentPlayerTemplateIndex = GameResourcesManager.Instance.CurrentPlayerTemplateId;

            totalMoneyText.text = "$" + GameResourcesManager.Instance.TotalMoney.ToString();

            // Paired with the removal in OnDisable, so a disabled shop stops receiving money
            // updates.
            GameResourcesManager.Instance.OnChangeTotalMoney += GameResourcesManager_OnChangeTotalMoney;
        }

        private void OnDisable()
        {
            // Unsubscribes only when IsNull reports a live manager, so Instance is not touched
            // when none exists.
            if(!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnChangeTotalMoney -= GameResourcesManager_OnChangeTotalMoney;
            }
        }

        // Use this for initialization
        void Start()
        {
            // The cache must exist before ChangePlayerTemplate, which reads and fills it.
            shopTemplates = new Dictionary<int, GameObject>();
            ChangePlayerTemplate();

            // On this first call playerPos still holds its default zero vector, so the character
            // is spawned at the origin. Its actual position is then recorded as the starting point
            // for Update.
            playerPos = playerPrevPos = currPlayer.transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            
            if(groundObject)
            {
                playerPos = currPlayer.transform.position;
                groundObject.position = new Vector3(playerPos.x, groundObject.position.y, playerPos.z);
                // The texture scrolls opposite to the movement, so the ground appears to pass
                // under the character. For example, at x = 5 the offset x becomes -2.
                groundObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(-0.4f * playerPos.x, -0.4f * playerPos.z);
                playerPrevPos = playerPos;
            }
        }

        private void LateUpdate()
        {
            if(currPlayer)
            {
                // Triggers when the front road piece is less than 20 units ahead in z. At most one
                // piece is moved per frame.
                if (nextRoadSection.position.z - currPlayer.transform.position.z < 20)
                {
                    Transform nextRoad = null;
                    float maxZ = nextRoadSection.position.z;
                    // Finds the piece with the smallest z below the front one, which is the piece
                    // furthest behind. Example: with the front at z 30 and pieces at 10, 20 and
                    // 28, the piece at 10 is picked.
                    for (int i = 0; i < roadObjects.Length; ++i)
                    {
                        if (roadObjects[i].position.z < maxZ)
                        {
                            maxZ = roadObjects[i].position.z;
                            nextRoad = roadObjects[i];
                        }
                    }

                    // Nothing moves if no piece lies behind the front one.
                    if (nextRoad != null)
                    {
                        Vector3 newPosition = nextRoadSection.transform.position;
                        // Places the recycled piece 2 units beyond the current front, then makes
                        // it the new front. In the example, the piece at z 10 moves to 32.
                        newPosition.z += 2f;
                        nextRoad.transform.position = newPosition;
                        nextRoad.gameObject.SetActive(true);
                        nextRoadSection = nextRoad;
                    }
                }
            }
        }

        /// <summary>
        /// Hides every cached character, then shows the one for currentPlayerTemplateIndex. That
        /// index serves both as the cache key and as the index into PlayerTemplates.
        /// </summary>
        private void ChangePlayerTemplate()
        {
            DisableAllShopTemplates();

            if (!shopTemplates.ContainsKey(currentPlayerTemplateIndex))
            {
                GameObject newShopCharacter = Instantiate(GameResourcesManager.Instance.PlayerTemplates[currentPlayerTemplateIndex].templatePlayer);
                newShopCharacter.transform.position = playerPos;
                shopTemplates.Add(currentPlayerTemplateIndex, newShopCharacter);

                currPlayer = newShopCharacter;
            }
            else
            {
                currPlayer = shopTemplates[currentPlayerTemplateIndex];
            }

            titleWindowLabel.text = LanguageManager.Instance.GetText("Characters", GameResourcesManager.Instance.PlayerTemplates[currentPlayerTemplateIndex].name);

            currPlayer.transform.position = playerPos;
            currPlayer.SetActive(true);

            // For an owned template the buy controls are hidden, and the select button appears
            // only if this template is not already the selected one.
            if (GameResourcesManager.Instance.PlayerTemplates[currentPlayerTemplateIndex].isBuy)
            {
                
                buyButton.SetActive(false);
                notBuyButton.SetActive(false);

                if (GameResourcesManager.Instance.CurrentPlayerTemplateId == currentPlayerTemplateIndex)
                {
                    selectButton.SetActive(false);
                    alreadySelectedText.gameObject.SetActive(true);
                }
                else
                {
                    selectButton.SetActive(true);
                    alreadySelectedText.gameObject.SetActive(false);
                }

            }
            else
            {
                selectButton.SetActive(false);
                alreadySelectedText.gameObject.SetActive(false);

                // Affordability check: with 100 money and a cost of 150 the difference is -50, so
                // notBuyButton with the price is shown instead of buyButton.
                if (GameResourcesManager.Instance.TotalMoney - GameResourcesManager.Instance.PlayerTemplates[currentPlayerTemplateIndex].cost >= 0)
                {
                    buyButton.SetActive(true);

                    buyButtonText.text = LanguageManager.Instance.GetText("Global", "Buy") + Environment.NewLine + "$" + GameResourcesManager.Instance.PlayerTemplates[currentPlayerTemplateIndex].cost;
                    notBuyButton.SetActive(false);
                }
                else
                {
                    buyButton.SetActive(false);
                    notBuyButton.SetActive(true);

                    notBuyButtonText.text = LanguageManager.Instance.GetText("Global", "Buy") + Environment.NewLine +"$" + GameResourcesManager.Instance.PlayerTemplates[currentPlayerTemplateIndex].cost.ToString();
                }
            }

            leftButton.gameObject.SetActive(true);
            rightButton.gameObject.SetActive(true);
        }

        private void DisableAllShopTemplates()
        {
            foreach (KeyValuePair<int, GameObject> pair in shopTemplates)
            {
                pair.Value.SetActive(false);
            }
        }

        /// <summary>
        /// Tracks pointer x between consecutive drag events. The first event of a drag only records
        /// the start position, because isPointerDown is still false at that point.
        /// </summary>
        public void CharacterDrag(BaseEventData eventData)
        {
            PointerEventData e = (PointerEventData)eventData;

            if (isPointerDown)
            {
                float mouseDeltaP = e.position.x - prevPositionX;
            }

            prevPositionX = e.position.x;
            isPointerDown = true;
        }

        public void PointerDown(BaseEventData eventData)
        {
        }

        public void PointerUp(BaseEventData eventData)
        {
            // Resetting the flag makes the next drag start fresh instead of measuring from the
            // previous drag's last x.
            isPointerDown = false;
        }

        private void GameResourcesManager_OnChangeTotalMoney(int value)
        {
            totalMoneyText.text = "$" + GameResourcesManager.Instance.TotalMoney.ToString();
        }

        public void ClickToMainMenu()
        {
            // The process state is switched to Menu before the StartMenu scene loads.
            GameResourcesManager.Instance.ChangeGameProcess(GameProcess.Menu);
            SceneManager.LoadScene("StartMenu");
        }
    }
}
