/*
 * Fills one row of a helper-selection list from a Data_BattleHelpUser: character and user names,
 * total power, card level, the bonus item and its points, a friend-rank badge, up to two equipped
 * honors and a card thumbnail. Item and honor icons load asynchronously through coroutines, and
 * their callbacks record resource keys that OnDestroy later unloads. Honor slots are hidden first
 * and only reappear when their texture arrives, steered by a per-slot flag list. Init can be
 * called again on the same row, because the thumbnail is created once and reused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HelpSelectItem : MonoBehaviour {
    private const string TEXT_ID_LV = "status_lvl2";
    private const string TEXT_ID_TOTALPOWER = "raid_help_select_totalpowar";
    private const string TEXT_ID_PLUS = "battlemenu_helpselect_plus";

    [SerializeField]
    private UnityEngine.UI.Text m_CharaName;

    [SerializeField]
    private UnityEngine.UI.Text m_UserName;

    [SerializeField]
    private UnityEngine.UI.Text m_TotalPowerTitle;

    [SerializeField]
    private UnityEngine.UI.Text m_TotalPower;

    [SerializeField]
    private UnityEngine.UI.Text m_CardLvTitle;

    [SerializeField]
    private UnityEngine.UI.Text m_CardLv;

    [SerializeField]
    private UnityEngine.UI.Text m_Point;

    [SerializeField]
    private Transform m_CardThumParent;

    [SerializeField]
    private BattleCardThum m_CardThumPref;

    [SerializeField]
    private UnityUIAtlas m_Atlas;

    [SerializeField]
    private GameObject m_FriendObj;

    [SerializeField]
    private UnityEngine.UI.Image m_FriendRankImg;

    [SerializeField]
    private UnityEngine.UI.Image m_ItemIconImg;

    [SerializeField]
    private GameObject[] m_HonorObj;

    [SerializeField]
    private UnityEngine.UI.Image[] m_HonorImg;

    [SerializeField]
    private UnityEngine.UI.Text[] m_HonorText;

    [SerializeField]
    private MenuButtonContents m_button;

    /// <summary>
    /// Created on the first Init and reused on later calls, so calling Init again does not stack
    /// extra thumbnails under m_CardThumParent.
    /// </summary>
    private BattleCardThum m_CardThum;
    /// <summary>
    /// Key of the loaded item icon texture; zero means no load has completed, and OnDestroy then
    /// skips unloading it.
    /// </summary>
    private ulong m_ResourceKey;
    /// <summary>
    /// Keys from each honor texture load, appended in the order the loads complete; OnDestroy
    /// unloads every one.
    /// </summary>
    private List<ulong> m_HonorResourceKeyList = new List<ulong>();
    /// <summary>
    /// One flag per m_HonorObj slot, reset on each Init; the honor load callback reads it to decide
    /// whether its slot becomes visible.
    /// </summary>
    private List<bool> m_IsHonorObjActitveList = new List<bool>();

    /// <summary>
    /// _num becomes the button number and is also passed to the thumbnail with itemTapCallback;
    /// longClickCallback is only forwarded on a long click of the thumbnail.
    /// </summary>
    public void Init(int _num, Data_BattleHelpUser _help, Sprite image, Action longClickCallback = null, Action<int> itemTapCallback = null)
    {

        m_button.buttonNum = _num;
        // A missing master entry leaves the character name empty rather than failing.
        MasterCardData MCard = MasterBase<MasterCardData>.Get(_help.mstCardID.ToString());
        m_UserName.text = _help.userName;
        m_CharaName.text = string.Empty;
        if (MCard != null)
        {
            m_CharaName.text = MCard.CardName;
        }
        m_TotalPowerTitle.text = GlobalText.GetText(TEXT_ID_TOTALPOWER);
        m_TotalPower.text = Util.ThousandsSep(_help.totalPower);
        m_CardLvTitle.text = GlobalText.GetText(TEXT_ID_LV);
        m_CardLv.text = _help.cardLevel.ToString();
        MasterItemData mItem = MasterBase<MasterItemData>.Get(_help.itemID.ToString());
        // The TEXT_ID_PLUS template gets the item name as argument 0 and the help point as
        // argument 1.
        m_Point.text = string.Format(GlobalText.GetText(TEXT_ID_PLUS), mItem.ItemName, _help.helpPoint);

        // A friendType of zero hides the badge; any other value is cast to
        // Configuration.eFriendType to pick a sprite, and an empty sprite name leaves the current
        // sprite in place.
        if (0 != _help.friendType)
        {
            m_FriendObj.SetActive(true);
            string spriteName = SenkokuUtil.GetFriendRankImgName((Configuration.eFriendType)_help.friendType);
            if (!string.IsNullOrEmpty(spriteName))
            {
                m_FriendRankImg.sprite = m_Atlas.GetSprite(spriteName);
            }
        }
        else
        {
            m_FriendObj.SetActive(false);
        }

        // The callback stores the resource key so OnDestroy can release the texture.
        StartCoroutine(
            ResourceLoad.LoadItemTexture(mItem.ItemResourceId, (key, obj, spr) =>
            {
                m_ResourceKey = key;
                m_ItemIconImg.SetSprite(spr);
            }));

        // Hide every slot and reset its flag before placing the new honors, so slots not filled in
        // this call stay hidden.
        m_IsHonorObjActitveList.Clear();
        for (int i = 0; i < m_HonorObj.Length; i++)
        {
            if (m_HonorObj[i])
            {
                m_HonorObj[i].SetActive(false);
            }
            m_IsHonorObjActitveList.Add(false);
        }
        for (int i = 0; i < _help.equippedHonorList.Count; i++)
        {
            // honorEquippedOrder is 1-based: order 1 gives slot 0, order 2 gives slot 1, and order
            // 3 gives index 2, which the check below skips.
            int honorIdx = (int)(_help.equippedHonorList[i].honorEquippedOrder - 1);
            if (honorIdx >= 2)
            {
                //「2」はothersに表示させる。
                //Assets/Scripts/CSV/MasterDataTable/MasterHonorData.csのPositionIdを参照してください。
                continue;
            }

            // A slot is used only when its object, image and text are all assigned; the flag is
            // set before the load so the callback will show it.
            if (m_HonorObj[honorIdx] && m_HonorImg[honorIdx] && m_HonorText[honorIdx])
            {
                m_IsHonorObjActitveList[honorIdx] = true;

                StartCoroutine(
                    ResourceLoad.LoadHonorTexture(_help.equippedHonorList[i].masterHonorId, (key, obj, spr) =>
                    {
                        m_HonorResourceKeyList.Add(key);
                        // honorIdx is declared inside the loop, so each callback updates its own
                        // slot even if loads finish out of order.
                        m_HonorImg[honorIdx].SetSprite(spr);
                        m_HonorObj[honorIdx].SetActive(m_IsHonorObjActitveList[honorIdx]);
                    })
                );

                MasterHonorData masterHonorData = MasterBase<MasterHonorData>.Get(_help.equippedHonorList[i].masterHonorId.ToString());
                if (masterHonorData != null)
                {
                    m_HonorText[honorIdx].text = masterHonorData.HonorDescription;
                }
            }
        }

        if (m_CardThum == null)
        {
            m_CardThum = Instantiate(m_CardThumPref);
            Util.Attach(m_CardThumParent, m_CardThum.gameObject.transform);
        }
        // On a long click, the thumbnail passes eMenu.MenuStageBattleSelect and a hash holding
        // helpTransition = 1, plus the caller's longClickCallback, to Global.OnLongThumnailClick.
        m_CardThum.Init(image, false, Global.GetCardType(_help.mstCardID), _help.mstCardID, _help.userID, 0, (mstCardId, cardUserId) =>
        {
            Dictionary<string, object> hash = new Dictionary<string, object>();
            hash.Add("helpTransition", 1);
            Global.OnLongThumnailClick(mstCardId, cardUserId, eMenu.MenuStageBattleSelect, hash, longClickCallback);
        }, 2, _num, itemTapCallback);

        // スペシャルスキルアイコンを表示する
        m_CardThum.ShowSpecialSkillIcon(_help.iconType);
    }

    /// <summary>
    /// Releases the textures whose loads completed before the object was destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (m_ResourceKey != 0L) ResourceLoad.Unload(m_ResourceKey);
        foreach (ulong key in m_HonorResourceKeyList)
            ResourceLoad.Unload(key);
    }
}
