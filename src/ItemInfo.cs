using UnityEngine;

/// <summary>
/// One item of the PVP shop, or one bought-item slot; the values are set in the editor or copied
/// by ReadyPanel.BuyItem.
/// </summary>
public class ItemInfo : MonoBehaviour
{
    public string itemName;
    public string Description;
    public int Price;
    public int Attack;
    public int Defence;
    public float Speed;
    public int HP;
    public int Crit;
    public float Cooldown;
    public string ImageName;
}
