/*
 * Builds and refreshes a grid-based character shop. On the first enable one GUIShopElement is
 * cloned from a template for each entry of PlayerTemplates, and later enables only refresh those
 * elements. Clicks on an element come back through ClickForCharacterButton, which selects, buys or
 * just plays a sound, then redraws every element by matching template ids. The money label follows
 * the manager's change event while the shop is enabled.
 */
using net.priririx.Lang;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

namespace net.priririx.chumpyjump.GUI
{
    public class GUIShop : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField]
        private Text totalMoneyText;
        [SerializeField]
        private RectTransform grid;
        [SerializeField]
        private GUIShopElement shopElementTemplate;

        private List<GUIShopElement> shopElements;

        private void OnEnable()
        {
            // A null list marks the first enable. The grid is never rebuilt afterwards, so the
            // elements persist across disable and enable.
            if (shopElements == null)
            {
                shopElements = new List<GUIShopElement>();

                for (int i = 0; i < GameResourcesManager.Instance.PlayerTemplates.Length; ++i)
                {
                    GameObject newShopCharacter = Instantiate(shopElementTemplate.gameObject);
                    // Passing false keeps the clone's local layout values relative to the grid
                    // instead of preserving its world position.
                    newShopCharacter.transform.SetParent(grid.transform, false);
                    GUIShopElement shopElementController = newShopCharacter.GetComponent<GUIShopElement>();
                    shopElementController.SetValues(GameResourcesManager.Instance.PlayerTemplates[i], this);
                    shopElements.Add(shopElementController);
                }
            }
            else
            {
                UpdateValues();
            }

            // Called directly so the label is correct before any change event arrives.
            GameResourcesManager_OnChangeTotalMoney(GameResourcesManager.Instance.TotalMoney);

            GameResourcesManager.Instance.OnChangeTotalMoney += GameResourcesManager_OnChangeTotalMoney;

        }

        private void OnDisable()
        {
            if (!GameResourcesManager.IsNull)
            {
                GameResourcesManager.Instance.OnChangeTotalMoney -= GameResourcesManager_OnChangeTotalMoney;
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Linear search by template id. It returns the first match, or null when no element has
        /// that id.
        /// </summary>
        private GUIShopElement GetShopElementById(int id)
        {
            for (int i = 0; i < shopElements.Count; ++i)
            {
                if(shopElements[i].Id == id)
                {
                    return shopElements[i];
                }
            }

            return null;
        }

        private void UpdateValues()
        {
            for (int i = 0; i < GameResourcesManager.Instance.PlayerTemplates.Length; ++i)
            {
                // Elements are matched by id rather than by position, and templates without an
                // element are skipped.
                GUIShopElement shopElementController = GetShopElementById(GameResourcesManager.Instance.PlayerTemplates[i].id);
                if(shopElementController != null)
                {
                    shopElementController.SetValues(GameResourcesManager.Instance.PlayerTemplates[i], this);
                }
            }
        }

        public void ClickForCharacterButton(PlayerTemplate pl)
        {
            // Clicking the already selected character only replays its clip, then returns before
            // UpdateValues because nothing changed.
            if (GameResourcesManager.Instance.CurrentPlayerTemplateId == pl.id)
            {
                AudioManager.Instance.PlayCharacterClip(GameResourcesManager.Instance.CurrentPlayerTemplate.clip);
                return;
            }
            if (pl.isBuy)
            {
                GameResourcesManager.Instance.CurrentPlayerTemplateId = pl.id;
                AudioManager.Instance.PlayCharacterClip(GameResourcesManager.Instance.CurrentPlayerTemplate.clip);
            }
            else
            {
                // Selection switches only when BuyPlayerTemplate returns true. If it returns
                // false, nothing changes, but the grid is still refreshed.
                if(GameResourcesManager.Instance.BuyPlayerTemplate(pl.id))
                {
                    GameResourcesManager.Instance.CurrentPlayerTemplateId = pl.id;
                    AudioManager.Instance.PlayCharacterClip(GameResourcesManager.Instance.CurrentPlayerTemplate.clip);
                }
            }

            // Refreshes every element so the previous selection loses its mark and a newly bought
            // character drops its price.
            UpdateValues();
        }

        private void GameResourcesManager_OnChangeTotalMoney(int value)
        {
            totalMoneyText.text = GameResourcesManager.Instance.TotalMoney.ToString();
        }
    }
}
