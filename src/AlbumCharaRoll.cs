/*
 * Shows album characters on a looping UIPositionRoll, one list entry per slot, with a crest and
 * footer tint that follow the union of the current character. Init stores the list and, when it
 * has entries, runs a coroutine that loads standing sprites, fills every slot through
 * UpdateRollCharas and sets the crest; an empty list hides the root at once. Flicks or callers
 * then call Roll, which moves the roll and fades crest and footer when the union changes. Loaded
 * sprites and their unload keys are dropped whenever the object is disabled or destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class AlbumCharaRoll : MonoBehaviour
{
    private const float CREST_ALPHA = 0.5f;

    [Header("--捲動元件")]
    [SerializeField] private UIPositionRoll m_PosRoll = null;
    [Header("--root物件")]
    [SerializeField] private GameObject m_Root = null;
    [Header("--家紋")]
    [SerializeField] private UICrossFade m_Crest = null;
    [Header("--下方的層次")]
    [SerializeField] private Image m_FooterGradation = null;
    [Header("--家紋圖表")]
    [SerializeField] private UnityUIAtlas m_CrestAtlas = null;
    [Header("--左向箭頭")]
    [SerializeField] private GameObject m_ArrowLeft = null;
    [Header("--右向箭頭")]
    [SerializeField] private GameObject m_ArrowRight = null;
    [Header("--未顯示物件")]
    [SerializeField] private GameObject m_EmptyObj = null;

    private List<Data_AlbumCharaParam> charaList;
    private Dictionary<uint, Sprite> m_CharaSprites = null;
    /// <summary>
    /// Unload key per character ID, kept beside the sprite map so releaseResource can pass each one
    /// back to ResourceLoad.Unload.
    /// </summary>
    private Dictionary<uint, ulong> m_CharaKeys = new Dictionary<uint, ulong>();
    /// <summary>
    /// Running footer fade, kept so a new roll can stop it before starting another.
    /// </summary>
    private Coroutine m_FadeCoroutine = null;

    private void OnDisable()
    {
        releaseResource();
    }

    private void OnDestroy()
    {
        releaseResource();
    }

    private void Update()
    {
        if (Global.IsEnableFlick())
        {
            switch (InputManager.GetFlickDir(0))
            {
                case TouchInput.eFlickDir.Left: Roll(1); break;
                case TouchInput.eFlickDir.Right: Roll(-1); break;
                default: Debug.LogError("not applicable"); break;
            }
        }
    }

    public void Roll(int direction)
    {
        if (charaList.IsNullOrEmpty())
        {
            return;
        }

        // A single character has nothing to roll to, so no sound or movement happens.
        if (charaList.Count <= 1)
        {
            return;
        }

        SoundManager.PlaySE( 4 );

        // One slot's object is hidden before moving. With a roll length of 5, UpdateRollCharas
        // puts rollNum-2 in slot 3 and rollNum+2 in slot 2, so a positive roll hides slot 3 and a
        // negative roll hides slot 2; every other slot is shown.
        int skipIdx = 0;
        if (direction > 0) skipIdx = m_PosRoll.length - 2 ;
        else skipIdx = 2 ;

        for (int i = 0; i < m_PosRoll.length; ++i)
        {
            m_PosRoll.GetMoveObjectFromPoint(i).gameObject.SetActive(i != skipIdx);
        }

        int   prevIndex = m_PosRoll.rollNum;
        uint prevID = GetNowUnionID(prevIndex);

        m_PosRoll.Roll(direction);

        int   currIndex = m_PosRoll.rollNum;
        uint currID = GetNowUnionID(currIndex);

        // Crest and footer change only when the union differs, so rolling between characters of
        // one union leaves them as they are.
        if (prevID != currID)
        {
            Color prevColor = GetFamilyCrestColor(prevIndex);
            Sprite nextSprite = GetFamilyCrestSprite(currIndex);
            Color nextColor = GetFamilyCrestColor(currIndex);
            // Color is a struct, so footerColor is a copy taken before the crest alpha is lowered
            // and keeps full alpha; the ETC_ARMY_ID union uses its sub color for the footer
            // instead.
            Color footerColor = nextColor;
            if (currID == Configuration.ETC_ARMY_ID)
            {
                footerColor = Global.EtcArmySubColor();
            }
            nextColor.a = CREST_ALPHA;

            m_Crest.CrossFade(nextSprite, m_PosRoll.m_RollTime, nextColor);

            // Stopping the previous fade keeps two lerps from writing the footer color at once
            // when rolls come faster than m_RollTime.
            if (m_FadeCoroutine != null)
            {
                StopCoroutine(m_FadeCoroutine);
            }
            m_FadeCoroutine = StartCoroutine(Easing.RateTimeEasing(
                m_PosRoll.m_RollTime,
                (float r) => { m_FooterGradation.color = Color.Lerp(prevColor, footerColor, r); }
            ));
        }
    }

    public Data_AlbumCharaParam GetNowCharaParam()
    {
        // Mathf.Repeat wraps a growing or negative rollNum into the list; for example rollNum -1
        // with 4 characters gives index 3.
        int idx = (int)Mathf.Repeat(m_PosRoll.rollNum, charaList.Count);
        return charaList[idx];
    }

    public YieldInstruction Init(List<Data_AlbumCharaParam> _charaList, Action onFinish = null)
    {
        charaList = _charaList;
        bool isActive = !charaList.IsNullOrEmpty();

        // With a null or empty list the empty object is shown, the root hidden and onFinish run
        // before returning; a caller yielding the null result waits one frame.
        if (!isActive)
        {
            MenuDispUpdate(isActive);
        }
        if (!isActive)
        {
            // 一人もいない場合は描画しない
            m_Root.SetActive(false);
            if (onFinish != null)
            {
                onFinish();
            }
            return null;
        }
        return StartCoroutine(InitCoroutine(onFinish, isActive));
    }

    private void MenuDispUpdate(bool isActive)
    {
        m_Crest.gameObject.SetActive(isActive);
        // The && short-circuits, so Count is not read for a null or empty list; arrows appear only
        // with more than one character.
        m_ArrowLeft.SetActive(isActive && charaList.Count > 1);
        m_ArrowRight.SetActive(isActive && charaList.Count > 1);
        m_EmptyObj.SetActive(!isActive);
        m_FooterGradation.gameObject.SetActive(isActive);
    }

    private IEnumerator InitCoroutine(Action onFinish, bool isActive)
    {
        ScreenManager.LoadingAddCount();

        // m_CharaSprites stays non-null after releaseResource clears it, so the roll is reset to 0
        // and UpdateRollCharas subscribed only on the first run; later runs keep the current
        // rollNum.
        if (m_CharaSprites == null)
        {
            m_CharaSprites = new Dictionary<uint, Sprite>();

            m_PosRoll.SetRollNum(0);
            m_PosRoll.onUpdatePosition += UpdateRollCharas;
        }

        yield return LoadCharaStand();

        m_Root.SetActive(true);

        // Slot 0 always shows; the other slots show only when there are at least two characters.
        for (int i = 0; i < m_PosRoll.length; ++i)
        {
            m_PosRoll.GetMoveObjectFromPoint(i).gameObject.SetActive(i == 0 ? true : charaList.Count > 1);

        }

        UpdateRollCharas();

        {
            Sprite crestSprite = GetFamilyCrestSprite(m_PosRoll.rollNum);
            Color crestColor = GetFamilyCrestColor(m_PosRoll.rollNum);

            m_Crest.image.sprite = crestSprite;
            m_Crest.image.color = crestColor;
            m_Crest.image.SetAlpha(CREST_ALPHA);

            if (GetNowUnionID( m_PosRoll.rollNum) == Configuration.ETC_ARMY_ID)
            {
                crestColor = Global.EtcArmySubColor();
            }
            m_FooterGradation.color = crestColor;
        }
        ScreenManager.LoadingSubCount();
        MenuDispUpdate(isActive);
        if (onFinish != null)
        {
            onFinish();
        }
    }

    private CustomYieldInstruction LoadCharaStand()
    {
        // waitCount starts at the list size and drops once per entry, at once for a cached sprite
        // or in the load callback, so the WaitWhile ends when every entry is accounted for. A
        // duplicate ID not yet cached starts one load per occurrence, each decrementing once.
        int waitCount = charaList.Count;

        for (int i = 0; i < charaList.Count; ++i)
        {
            uint id = charaList[i].mstCharaID;

            if (m_CharaSprites.ContainsKey(id))
            {
                --waitCount;
            }
            else
            {
                StartCoroutine(ResourceLoad.LoadCharaStandSprite(
                    id,
                    (ulong ukey, ResourceObj obj, Sprite sp) =>
                    {
                        m_CharaSprites[id] = sp;
                        m_CharaKeys[id] = ukey;
                        --waitCount;
                    }));
            }
        }

        return new WaitWhile(() => waitCount > 0);
    }

    private Sprite GetFamilyCrestSprite(int rollNum)
    {
        return Global.GetFamilyCrestSprite(m_CrestAtlas, GetNowUnionID(rollNum));
    }

    private Color GetFamilyCrestColor(int rollNum)
    {
        return Global.ArmyColor(GetNowUnionID(rollNum));
    }

    private uint GetNowUnionID(int rollNum)
    {
        int idx = (int)Mathf.Repeat(rollNum, charaList.Count);
        // A special character ID maps straight to ETC_ARMY_ID; every other ID is looked up in
        // master data by its string form.
        if (charaList[idx].mstCharaID == Configuration.ETC_ARMY_CHARA_ID)
        {
            return Configuration.ETC_ARMY_ID;
        }
        return MasterCharaData.Get(charaList[idx].mstCharaID.ToString()).UnionId;
    }

    private void UpdateRollCharas()
    {
        // Slots below middle show characters ahead of rollNum and the rest show those behind. For
        // length 5, middle is 3: slots 0, 1, 2 get rollNum, +1, +2 and slots 3, 4 get rollNum-2,
        // rollNum-1; with rollNum 0 and 4 characters these wrap to 0, 1, 2, 2, 3.
        int middle = m_PosRoll.length / 2 + 1;
        for (int i = 0; i < middle; ++i)
        {
            SetItemState(i, m_PosRoll.rollNum + i);
        }
        for (int i = middle; i < m_PosRoll.length; ++i)
        {
            SetItemState(i, m_PosRoll.rollNum - (m_PosRoll.length - i));
        }
    }

    private void SetItemState(int pointIdx, int charaIdx)
    {
        charaIdx = (int)Mathf.Repeat(charaIdx, charaList.Count);

        AlbumCharaItem item = m_PosRoll.GetMoveObjectFromPoint(pointIdx).GetComponent<AlbumCharaItem>();

        // キャラクターの立ち絵を差し替える

        uint id = charaList[charaIdx].mstCharaID;

        item.SetCharaName(charaList[charaIdx].subheadName);

        // The name is always set, but an ID with no loaded sprite leaves the item's previous image
        // in place.
        if (m_CharaSprites.ContainsKey(id))
        {
            Sprite sp = m_CharaSprites[id];
            item.SetCharaImage(sp);
        }
    }

    /// <summary>
    /// Runs from both OnDisable and OnDestroy; a second run finds both maps empty and only unloads
    /// unused assets again. The next Init reloads every sprite because the map is empty.
    /// </summary>
    private void releaseResource()
    {
        if (m_CharaSprites != null)
        {
            m_CharaSprites.Clear();
        }
        foreach (var ukey in m_CharaKeys.Values)
        {
            ResourceLoad.Unload(ukey);
        }
        m_CharaKeys.Clear();
        Resources.UnloadUnusedAssets();
    }
}
