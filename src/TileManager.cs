/*
 * Lets the player build a tower on a tile. Hovering tints the tile, clicking an empty tile opens
 * the buy menu, and buying spends 50 and places the selected prefab at the tile. A static flag
 * shared by all tiles stops more than one tile from opening the menu at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileManager : MonoBehaviour
{
    [Header("Refrence")]
    [SerializeField] private SpriteRenderer sr;
    [SerializeField] private Color hover;
    [SerializeField] private Color denied;
    [SerializeField] private GameObject BuyMenu;
    public Button buyButton;
    public Button CancelButton;

    private static bool isMenuActive = false;
    private GameObject tower;
    private Color startC;

    private void Start()
    {
        // The original colour is captured so that OnMouseExit can restore it after the hover tint.
        startC = sr.color;
        BuyMenu.SetActive(false);
        buyButton.onClick.AddListener(OnBuyButtonClicked);
        CancelButton.onClick.AddListener(OnCancelClicked);
    }

    private void OnMouseEnter()
    {
        sr.color = hover;
    }

    private void OnMouseExit()
    {
        sr.color = startC;
    }

    private void OnCancelClicked()
    {
        isMenuActive = false;
        BuyMenu.SetActive(false);
    }

    private void OnMouseDown()
    {
        // A tile that already has a tower ignores clicks.
        if (tower != null|| isMenuActive)
        {
            return;
        }
        isMenuActive=true;
        BuyMenu.SetActive(true);

    }

    private void OnBuyButtonClicked()
    {
        if(LevelManager.main.Money >= 50)
        {
            LevelManager.main.SpendMoney(50);
            GameObject towerToBuild = BuildingManager.Main.GetTower();
            tower = Instantiate(towerToBuild, transform.position, Quaternion.identity);
            BuyMenu.SetActive(false);
            isMenuActive = false;
        }
        else
        {
            BuyMenu.SetActive(false);
            isMenuActive = false;
        }
    }
}
