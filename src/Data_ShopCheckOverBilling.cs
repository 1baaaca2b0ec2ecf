/*
 * Holds the shop screen response: the spending-limit check flag, the product list and the banner
 * list. Data_ShopCheckOverBilling.Init reads the flag and builds both lists. Each Data_ShopBanner
 * carries an ID, an image file name and a publication start and end. Each Data_ShopListParam
 * carries one product's names, price, store product key, ribbon text, sale flag and purchase
 * status.
 */
using System;
using System.Collections.Generic;

public class Data_ShopCheckOverBilling : DataBase
{
    public Data_ShopCheckOverBilling(object obj) : base(obj)
    {}
    
    public Data_ShopCheckOverBilling() 
    {}

    /// <summary>
    /// 限度額チェックフラグ
    /// </summary>
    public bool OverBillingFlg { get; private set;}
    /// <summary>
    /// バナーテクスチャ名
    /// </summary>
    public string BannerTextureName { get; private set;}
    /// <summary>
    /// ショップ情報のリスト
    /// </summary>
    public List<Data_ShopListParam> ShopListParam { get; private set;}
    /// <summary>
    /// ショップバナー情報のリスト
    /// </summary>
    public List<Data_ShopBanner> ShopBannerList { get; private set;}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);
        
        // The flag comes from the "overFlg" key, whose name differs from the property name.
        OverBillingFlg = getValue<bool>("overFlg");
        // Products come from "shopDataList" and banners from "shopBannerDataList", each built into
        // its own typed list.
        ShopListParam = this.CreateList<Data_ShopListParam>("shopDataList", null);
        ShopBannerList = this.CreateList<Data_ShopBanner>("shopBannerDataList", null);
	}
}
public class Data_ShopBanner : DataBase
{
    public Data_ShopBanner(object obj) : base(obj)
    {}

    public Data_ShopBanner()
    {}

    /// <summary>
    /// バナー情報のマスタID
    /// </summary>
    public uint MstShopBannerId { get; private set;}
    /// <summary>
    /// バナー情報のファイル名
    /// </summary>
    public string BannerFileName { get; private set;}
    /// <summary>
    /// 公開開始日時
    /// </summary>
    public DateTime StartTime { get; private set;}
    /// <summary>
    /// 公開終了日時
    /// </summary>
    public DateTime EndTime { get; private set;}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

        MstShopBannerId = getValue<uint>("mst_shop_banner_id");
        BannerFileName = getValue<string>("image_file_name");
        // A missing start or end time falls back to new DateTime(), which is DateTime.MinValue.
        // Callers therefore always get a value and cannot tell a missing time from that minimum.
        if(Contains("start_time"))
            StartTime = getValue<DateTime>("start_time");
        else
            StartTime = new DateTime();
        if(Contains("end_time"))
            EndTime = getValue<DateTime>("end_time");
        else
            EndTime = new DateTime();
	}
}
/// <summary>
/// One purchasable product row from the shop list, with its own nested purchase status enum.
/// </summary>
public class Data_ShopListParam : DataBase
{
    public Data_ShopListParam(object obj) : base(obj)
    {}

    public Data_ShopListParam()
    {}

    /// <summary>
    /// 報酬情報データのマスターID
    /// </summary>
    public uint MstShopId { get; private set;}
    /// <summary>
    /// 商品名
    /// </summary>
    public string ShopName { get; private set;}
    /// <summary>
    /// 商品名子
    /// </summary>
    public string ShopSubName { get; private set;}
    /// <summary>
    /// 価格
    /// </summary>
    public int ShopPrice { get; private set;}
    /// <summary>
    /// 課金用のキー
    /// </summary>
    public string StoreProductId { get; private set;}
    /// <summary>
    /// リボン表記用
    /// </summary>
    public string RibbonText { get; private set;}
    /// <summary>
    /// セール中
    /// </summary>
    public bool IsSale { get; private set;}
    /// <summary>
    /// 購入可能・購入不可能のステータス
    /// </summary>
    public eShopPurchaseStatus PurchaseStatus { get; private set;}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="obj">Object.</param>
	public override void Init(object obj)
	{
		base.Init(obj);

        MstShopId = getValue<uint>("mst_shop_id");
        ShopName = getValue<string>("shop_name");
        ShopSubName = getValue<string>("shop_sub_name");
        ShopPrice = getValue<int>("shop_price");
        StoreProductId = getValue<string>("store_product_id");
        RibbonText = getValue<string>("ribbonText");
        IsSale = getValue<bool>("isSale");
        // The raw integer is cast straight to the enum, so 0 gives CanPurchase and 1 gives
        // OverBillingPurchase. Any other number becomes an unnamed enum value without raising an
        // error.
        PurchaseStatus = (eShopPurchaseStatus)getValue<int>("purchaseStatus");
	}

    //********************************************************
    //列挙型
    //********************************************************

    /// <summary>
    /// 購入可能・購入不可能のステータス
    /// </summary>
    public enum eShopPurchaseStatus
    {
        /// <summary>
        /// 可能
        /// </summary>
        CanPurchase         = 0,
        /// <summary>
        /// 限度額チェック中
        /// </summary>
        OverBillingPurchase = 1,
    }
}
