/*
 * Plain record of one shop product with an int price, long amount and bonus, image name, sale flag
 * and display order.
 */
using UnityEngine;

public class NormalShopInfo
{
    public int id;
    public int product_type;
    public int level_limit;
    public int product_price_type;
    public int status_type;
    public long product_amount;
    public long product_bonus;
    public int product_price;
    public string product_image_name;
    public string bonus_rate;
    public int on_sale;
    public int show_order;
}
