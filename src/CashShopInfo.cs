/*
 * Plain record of one cash shop product: per-platform ids, type, level and status codes, amount
 * and bonus, several list-price strings, image name, sale flag and display order.
 */
using UnityEngine;

public class CashShopInfo
{
    public string id;
    public string ios_id;
    public string aos_id;
    public int product_type;
    public int level_limit;
    public int product_price_type;
    public int status_type;
    public int product_amount;
    public int product_bonus;
    public string list_price_sgd;
    public string list_price_idr_android;
    public string list_price_idr_ios;
    public string list_price_idr_web;
    public string product_image_name;
    public string bonus_rate;
    public int on_sale;
    public int show_order;
}
