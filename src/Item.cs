/*
 * Plain data holder for one item's stats, price, tier, image name and two recipe indexes; it has
 * no behavior.
 */
using UnityEngine;

public class Item
{
    public string baseName;
    public int index;
    public int attack;
    public int defence;
    public int HP;
    public float speed;
    public int crit;
    public float cool;
    public int price;
    public float lifesteal;
    public int tier;
    public string imageName;
    public int recipe_1;
    public int recipe_2;
    public bool passive;
}
