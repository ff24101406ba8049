/*
 * Displays one character card in the shop and forwards its click to the owning GUIShop. SetValues
 * must run before Id or ClickButton is used, since both read the stored template and shop.
 */
using net.priririx.Lang;
using UnityEngine;
using UnityEngine.UI;


namespace net.priririx.chumpyjump.GUI
{
    public class GUIShopElement : MonoBehaviour
    {
        [SerializeField]
        private Image characterIcon;
        [SerializeField]
        private Image selectIcon;
        [SerializeField]
        private RectTransform rectPrice;
        [SerializeField]
        private Text priceText;

        private PlayerTemplate template;
        private GUIShop shop;

        public int Id
        {
            get { return template.id; }
        }

        public void SetValues(PlayerTemplate plt, GUIShop sh)
        {
            template = plt;
            shop = sh;

            priceText.text = plt.cost.ToString();

            // There are three states. The selected character shows its active sprite and select
            // mark with no price. An owned character shows its active sprite with no price. An
            // unowned character shows its inactive sprite with the price.
            if(GameResourcesManager.Instance.CurrentPlayerTemplateId == plt.id)
            {
                characterIcon.sprite = plt.activeSprite;
                rectPrice.gameObject.SetActive(false);
                selectIcon.gameObject.SetActive(true);
            }
            else
            {
                selectIcon.gameObject.SetActive(false);

                if (plt.isBuy)
                {
                    characterIcon.sprite = plt.activeSprite;
                    rectPrice.gameObject.SetActive(false);
                }
                else
                {
                    characterIcon.sprite = plt.notActiveSprite;
                    rectPrice.gameObject.SetActive(true);
                }
            }
        }

        public void ClickButton()
        {
            shop.ClickForCharacterButton(template);
        }
    }
}
