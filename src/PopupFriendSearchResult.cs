/*
 * Shows one friend search result: the leader card thumbnail, a friend type badge, the name, level,
 * last login, and either the follow option or the already-followed state. OnFollow closes with
 * Enter, while OnClickNo and ClosePopup close without it and differ only in the sound they play.
 * In OnDestroy, an Enter close turns on the touch guard and passes the stored user id and name to
 * the follow callback. The optional close callback then runs however the popup was closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendSearchResult : PopupBase
{
    private enum eCloseType
    {
        Close,
        Enter
    }
    private eCloseType m_CloseType;

    /// <summary>
    /// Kept from the search data because OnDestroy passes them to the follow callback after the
    /// popup closes.
    /// </summary>
    private uint m_UserId;
    private string m_UserName;

    private System.Action<uint, string> m_OnClickCallback;
    /// <summary>
    /// Optional callback; when it is set, it runs on every close, after the follow callback.
    /// </summary>
    private System.Action m_OnCloseCallback;

    [SerializeField]
    BattleCardThum m_CardThum;
    [SerializeField]
    GameObject m_FollowedObj;
    [SerializeField]
    GameObject m_NotFollowObj;
    [SerializeField]
    GameObject m_TouchBackGuard;

    [SerializeField]
    private Image m_FriendTypeImg;
    [SerializeField]
    private Text m_UserNameLbl;
    [SerializeField]
    private Text m_UserLevelLbl;
    [SerializeField]
    private Text m_LastLoginLbl;

    [SerializeField]
    private UnityUIAtlas m_CommonUIAtlas;

    public void Open(string title, Data_FriendSearch dataFriendSearch, Sprite thumnail, System.Action<uint, string> onClickCallback, System.Action onCloseCallback = null)
    {
        m_UserId = dataFriendSearch.UserId;
        m_UserName = dataFriendSearch.UserName;

        m_CardThum.Init(thumnail, false, Global.GetCardType(dataFriendSearch.LeaderCardId),
            dataFriendSearch.LeaderCardId, 0, 0, null, 1, 0);
        m_CardThum.ShowSpecialSkillIcon(dataFriendSearch.iconType);

        m_OnCloseCallback = onCloseCallback;

        // フレンドタイプが無い場合は表示しない
        if(dataFriendSearch.FriendType == (int)Configuration.eFriendType.NotFollowAndFollower)
        {
            // The badge is only hidden here; the other branch changes the sprite but does not
            // re-enable the object.
            this.m_FriendTypeImg.transform.gameObject.SetActive(false);
        }
        else
        {
            // The badge sprite is looked up by a name derived from the friend type and set from
            // the shared UI atlas.
            string typeName = SenkokuUtil.GetFollowTypeImgName(dataFriendSearch.FriendType);
            m_FriendTypeImg.GetComponent<Image>().SetSprite(m_CommonUIAtlas, typeName, false);
        }
        // Already following (one-way or mutual): show the followed state and switch on the back
        // guard, which keeps the follow button from being pressed again. Any other type shows the
        // follow option.
        if (dataFriendSearch.FriendType != (int)Configuration.eFriendType.MutalFollow && dataFriendSearch.FriendType != (int)Configuration.eFriendType.Follow)
        {
            m_NotFollowObj.SetActive(true);
            m_FollowedObj.SetActive(false);
            m_TouchBackGuard.SetActive(false);
        }
        else
        {
            m_FollowedObj.SetActive(true);
            m_TouchBackGuard.SetActive(true);
            m_NotFollowObj.SetActive(false);
        }
        m_UserNameLbl.text = dataFriendSearch.UserName;
        m_UserLevelLbl.text = dataFriendSearch.UserLevel.ToString();
        m_LastLoginLbl.text = dataFriendSearch.LastLoginDisp;

        // Stored last, but before Open, so it is set by the time any button can close the popup.
        m_OnClickCallback = onClickCallback;

        gameObject.SetActive(true);

        this.Open(title, this.ClosePopup);
    }

    public void OnFollow()
    {
        SoundManager.PlaySE(2u);
        m_CloseType = eCloseType.Enter;
        this.Close();
    }

    public void OnClickNo()
    {
        SoundManager.PlaySE(3u);
        m_CloseType = eCloseType.Close;
        this.Close();
    }

    public void ClosePopup()
    {
        SoundManager.PlaySE(6u);
        m_CloseType = eCloseType.Close;
        this.Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Only a close through OnFollow reaches the follow callback; the touch guard is turned on
        // just before it.
        if (m_CloseType == eCloseType.Enter && m_OnClickCallback != null)
        {
			ScreenManager.touchGuardEnable = true;
            m_OnClickCallback(m_UserId, m_UserName);
        }

        // Runs whether the popup closed through follow, No or the close button.
        if (m_OnCloseCallback != null)
        {
            m_OnCloseCallback();
        }
    }
}
