/*
 * Renders a full card face for a master card id and passes taps and long taps on. Init or
 * InitSetCoroutine runs InitCoroutine, which disables the button and loads the illustration. It
 * then uses the card master record to set the rarity, type icon, frame, name image, crest and
 * curve from the frame atlas, and finally sets isInitialized. Every loaded resource key is
 * recorded in m_CardInfoResourceKey and unloaded in OnDestroy; CardImageResourceRelease can drop
 * the illustration earlier. Taps work only after SetClickCallback re-enables the button, and long
 * taps report the ids stored by CardDetailSetCallback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardInfo : MonoBehaviour
{
    [SerializeField]
    private Image           m_CardImg;                  //カード画像の表示部分
    [SerializeField]
    private Image           m_FrameImg;                 //フレーム画像の表示部分
    [SerializeField]
    private Image           m_TypeColorIcon;            //カードタイプを表すアイコン
    [SerializeField]
    private Image           m_EvolvedTypeColorIcon;     //進化当事タイプを表すアイコン
    [SerializeField]
    private Image           m_FamilyCrestIcon;          // 家紋を表示する部分
    [SerializeField]
    private Image           m_CardNameImg;              //カード名を表示する部分
    [SerializeField]
    private Image           m_SCardNameImg;             //[SR]カード名を表示する部分
    [SerializeField]
    private Image           m_CardCurve;                //カード横の曲線を表すオブジェクト
    [SerializeField]
    private UnityUIAtlas    m_CardFrameAtlas;           //カードのフレーム部分画像のリソース
    [SerializeField]
    private GameObject      m_DecorationObj;            //カード下部装飾オブジェクト
    [SerializeField]
    private UtilObjectMove  m_UtilObjeveMove;           //表示物挙動制御スクリプト
    [SerializeField]
    private Image           m_AlbumLabel;               //図鑑内での表示物であることを表すフラグ
    [SerializeField]
    private Image           m_BlackOutImage;            //選択や決定状態にあることを表すフラグ
    [SerializeField]
    private RarityDisplayer m_RarityDisplayer;

    private Sprite m_CardResource = null;
    private Sprite m_CardNameResource = null;
    private Sprite m_FamilyCrestResource = null;

    /// <summary>
    /// Atlas sprite names are built with string.Format; for example, CARD_TYPE_ICON_BASE_NAME with
    /// a type name x gives "cdf_icon_type_x".
    /// </summary>
    private readonly string CARD_FRAME_BASE_NAME = "cdf_frame_{0}";
    private readonly string CARD_CURVE_FRAME_BASE_NAME = "cdf_curve_{0}";
    /// <summary>
    /// Example: rarity text "r" and union id 7 give "cdf_icon_corest_r_007".
    /// </summary>
    private readonly string CARD_CREST_ICON_BASE_NAME = "cdf_icon_corest_{0}_{1}";
    private readonly string CARD_STAR_ICON_BASE_NAME = "cdf_icon_star_{0}";
    private readonly string CARD_TYPE_ICON_BASE_NAME = "cdf_icon_type_{0}";
    private readonly string CARD_TYPE_S_ICON_BASE_NAME = "cdf_icon_type_s_{0}";
    private readonly string CARD_EVOLUTION_TYPE_ICON_BASE_NAME = "cdf_icon_type_{0}_evolution";
    /// <summary>
    /// D2 and D5 zero-pad the two numbers, so rarity 3 and CharaId 42 give "ca_name_0300042".
    /// </summary>
    private readonly string CARD_NAME_RESOURCE_NAME = "ca_name_{0:D2}{1:D5}";
    private readonly string CARD_CREST_RARE_NAME = "r";
    /// <summary>
    /// Pads union ids to three digits, so 7 becomes "007".
    /// </summary>
    private  const string THREE_DIGIT_FORMAT = "000";

    private System.Action<CardInfo> m_OnClickCallback;              //カードクリック時のコールバックを格納する領域
    private System.Action<uint, uint> m_OnLongClickCallback;        //カードロングクリック時のコールバックを格納する領域

    /// <summary>
    /// Written by InitCoroutine and CardDetailSetCallback, whichever runs last;
    /// CardImageResourceRelease also builds the illustration key from it.
    /// </summary>
    private uint m_CardId = 0;                  //カードのmstID

    public uint cardId
    {
        get { return this.m_CardId; }
    }
    /// <summary>
    /// Written only by CardDetailSetCallback; InitCoroutine leaves it untouched.
    /// </summary>
    private uint m_CardUserId = 0;              //カード(mstでない実データ)のmstID

    /// <summary>
    /// Each load callback appends its key even when the sprite came back null, so every finished
    /// load is released in OnDestroy.
    /// </summary>
    private List<ulong> m_CardInfoResourceKey = new List<ulong>();      //このスクリプトの処理内で使う描画リソースのkey管理配列

    /// <summary>
    /// 図鑑内対象フラグを返す
    /// </summary>
    public bool isAlbum { get { return m_AlbumLabel.enabled; } }

    /// <summary>
    /// 初期化完了確認
    /// </summary>
    public bool isInitialized { get; private set; }

    /// <summary>
    /// カード表示物の挙動制御スクリプトを返す
    /// </summary>
    public UtilObjectMove GetUtilObjectMove
    {
        get
        {
            return this.m_UtilObjeveMove;
        }
    }

    UnityEngine.UI.Button m_Button = null;
    /// <summary>
    /// 当オブジェクトにアタッチされているButtonコンポーネントを返す
    /// </summary>
    public UnityEngine.UI.Button ButtonComponent
    {
        get
        {
            // Looked up on first access and cached in m_Button after that.
            return this.m_Button ?? (this.m_Button = GetComponent<UnityEngine.UI.Button>());
        }
    }

    UtilLongPress m_UtilLongPress = null;
    /// <summary>
    /// 当オブジェクトにアタッチされているUtilLongPressコンポーネントを返す
    /// </summary>
    public UtilLongPress UtilLongPressComponent
    {
        get
        {
            // Looked up on first access and cached in m_UtilLongPress after that.
            return this.m_UtilLongPress ?? (this.m_UtilLongPress = GetComponent<UtilLongPress>());
        }
    }

    /// <summary>
    /// 下部のデコレーションオブジェクトのActiveを切り替える
    /// </summary>
    /// <param name="isSet">表示する場合true</param>
    public void SetDecoration(bool isSet)
    {
        this.m_DecorationObj.SetActive(isSet);
    }

    /// <summary>
    /// 図鑑詳細画像でのクリック処理を用意してください
    /// </summary>
    /// <param name="mstCardId">mstCard</param>
    /// <param name="cardUserId">cardParam</param>
    /// <param name="onLongClickCallback">ロングタップ時コールバック</param>
	public void CardDetailSetCallback(uint mstCardId, uint cardUserId, System.Action<uint, uint> onLongClickCallback)
    {
        m_CardId = mstCardId;
        m_CardUserId = cardUserId;
        // Runs independently of InitCoroutine; if Init runs afterwards, m_CardId is replaced with
        // Init's id while m_CardUserId stays.
        m_OnLongClickCallback = onLongClickCallback;
	}

    /// <summary>
    /// カードがタップされた時の処理を登録する
    /// </summary>
    public void SetClickCallback(System.Action<CardInfo> callback)
    {
        // The button is enabled here because InitCoroutine disables it, so this must be called
        // after Init for taps to register.
        this.ButtonComponentSet(true);
        this.m_OnClickCallback = callback;
    }

    /// <summary>
    /// カードがタップされた際に動作する処理(Unity内にて設定してください)
    /// </summary>
    public void OnClick()
    {
        if (this.m_OnClickCallback != null)
        {
            this.m_OnClickCallback(this);
        }
    }

    /// <summary>
    /// カードタップボタン有効化を切り替える
    /// </summary>
    /// <param name="isEnable"></param>
    public void ButtonComponentSet(bool isEnable)
    {
        this.ButtonComponent.enabled = isEnable;
    }

    /// <summary>
    /// カードがロングタップされた際に動作する処理(Unity内にて設定してください)
    /// </summary>
    public void OnLongClick()
    {
        if (this.m_OnLongClickCallback != null)
        {
            // Passes whichever m_CardId was written last, together with the user id from
            // CardDetailSetCallback.
            this.m_OnLongClickCallback(m_CardId, m_CardUserId);
        }
    }

    /// <summary>
    /// カードロングタップボタン有効化を切り替える
    /// </summary>
    /// <param name="isEnable"></param>
    public void LongCallbackComponentSet(bool isEnable)
    {
        this.UtilLongPressComponent.enabled = isEnable;
    }

    /// <summary>
    /// 図鑑詳細画像として表示する場合に対象にするようフラグをセットしてください
    /// </summary>
    /// <param name="enable"></param>
    public void SetAlbumFlag(bool enable)
    {
        this.m_AlbumLabel.enabled = enable;
    }

    /// <summary>
    /// 初期化処理を立ち上げ後に呼び出す
    /// </summary>
    /// <param name="mstID"></param>
    /// <param name="evoState"></param>
    public YieldInstruction Init(uint mstID, int evoState)
    {
        // Returns the started Coroutine so callers can yield on it; InitSetCoroutine runs the same
        // coroutine as a nested IEnumerator.
        return StartCoroutine(this.InitCoroutine(mstID, evoState));
    }

    /// <summary>
    /// 描画部分の初期化(ResourceLoadを呼び出す)
    /// </summary>
    /// <param name="mstId"></param>
    /// <param name="evoState"></param>
    /// <returns></returns>
    public IEnumerator InitSetCoroutine(uint mstId, int evoState)
    {
        yield return StartCoroutine(this.InitCoroutine(mstId, evoState));
    }

    /// <summary>
    /// カードイラスト情報のLoad
    /// </summary>
    /// <param name="_mstID"></param>
    /// <returns></returns>
    IEnumerator SetCardResource(uint _mstID)
    {
        yield return StartCoroutine(ResourceLoad.LoadCardStatusTextrure(_mstID
                                , new System.Action<ulong, ResourceObj, Sprite>((key, resObj, obj) =>
                                {
                                    // The sprite is applied only when it is non-null, but the key
                                    // is recorded in both cases.
                                    if(obj != null) m_CardImg.SetSprite(obj, false);
                                    this.m_CardInfoResourceKey.Add(key);
                                })
                                ));
    }

    /// <summary>
    /// カード名(画像)取得
    /// </summary>
    /// <param name="_mstID"></param>
    /// <param name="_rare"></param>
    /// <returns></returns>
    IEnumerator SetCardNameResource(uint _mstID, int _rare)
    {
        // With no master record, no name image is loaded and no key is added.
        var mstData = MasterBase<MasterCardData>.Get(_mstID.ToString());
        if (mstData != null)
        {
            // SR cards reach this with the UR value as _rare, so they use UR's two-digit prefix.
            string cardFrameName = string.Format(CARD_NAME_RESOURCE_NAME, _rare, mstData.CharaId);

            yield return StartCoroutine(ResourceLoad.LoadCardFrameNameTexture(cardFrameName
                                    , new System.Action<ulong, ResourceObj, Sprite>((key, resObj, obj) =>
                                    {
                                        if (obj != null) m_CardNameImg.SetSprite(obj, false);
                                        this.m_CardInfoResourceKey.Add(key);
                                    })
                                    ));
        }
    }

    IEnumerator SetSCardNameResource(uint _mstID)
    {
        yield return StartCoroutine(ResourceLoad.LoadSCardFrameNameTexture(_mstID
                                    , new System.Action<ulong, ResourceObj, Sprite>((key, resObj, obj) =>
                                    {
                                        if (obj != null) m_SCardNameImg.SetSprite(obj, false);
                                        this.m_CardInfoResourceKey.Add(key);
                                    })
                                    ));
    }

    /// <summary>
    /// 初期化を行う
    /// </summary>
    /// <param name="_mstID"></param>
    /// <param name="_evoState"></param>
    /// <returns></returns>
    IEnumerator InitCoroutine(uint _mstID, int _evoState)
    {
        m_CardId = _mstID;
        this.ButtonComponentSet(false);
        // A missing master record skips every step except the illustration load and the decoration
        // toggle.
        MasterCardData mstCard = MasterBase<MasterCardData>.Get(_mstID.ToString());

        // The illustration load completes before any master-driven part is set.
        yield return StartCoroutine(SetCardResource(_mstID));

        if (mstCard != null)
        {
            // The rarity color comes from both the rarity and the rarity color fields of the
            // master record.
            this.m_RarityDisplayer.SetRarity(mstCard.CardRare, RarityDisplayer.ConvertToRarityColorWithSilverFromCardRareColor(mstCard.CardRare, mstCard.CardRareColor));

            //タイプアイコン
            if (mstCard.CardRare == (int)Configuration.eCardRare.S)
            {
                // S cards use the "_s_" variant of the type icon, and every other rarity uses the
                // plain name.
                this.m_TypeColorIcon.SetSprite(this.m_CardFrameAtlas.GetSprite(string.Format(this.CARD_TYPE_S_ICON_BASE_NAME, SenkokuUtil.GetCardTypeName(mstCard.CardType))), true);
            }
            else
            {
                this.m_TypeColorIcon.SetSprite(this.m_CardFrameAtlas.GetSprite(string.Format(this.CARD_TYPE_ICON_BASE_NAME, SenkokuUtil.GetCardTypeName(mstCard.CardType))), true);
            }
            // The evolved icon is shown only for the EVOLVED state and hidden otherwise, and the
            // sprite is set only in that case.
            this.m_EvolvedTypeColorIcon.gameObject.SetActive(_evoState == (int)Configuration.eCardEvolutionState.EVOLVED);
            if(_evoState == (int)Configuration.eCardEvolutionState.EVOLVED)
            {
                this.m_EvolvedTypeColorIcon.SetSprite(this.m_CardFrameAtlas, string.Format(this.CARD_EVOLUTION_TYPE_ICON_BASE_NAME, SenkokuUtil.GetCardTypeName(mstCard.CardType)), false);
            }

            //フレーム画像
            m_FrameImg.gameObject.SetActive(mstCard.CardRare != (int)Configuration.eCardRare.S);
            if (mstCard.CardRare != (int)Configuration.eCardRare.S)
            {
                // Only non-S cards get a frame sprite; for S the frame object was just hidden.
                this.m_FrameImg.SetSprite(m_CardFrameAtlas.GetSprite(string.Format(this.CARD_FRAME_BASE_NAME, SenkokuUtil.GetSmallRarityText(mstCard.CardRare))), false);
            }

            //カード名画像
            this.m_SCardNameImg.gameObject.SetActive(mstCard.CardRare == (int)Configuration.eCardRare.S);
            // Exactly one of the two name images is visible, chosen by whether the card is S.
            this.m_CardNameImg.gameObject.SetActive(mstCard.CardRare != (int)Configuration.eCardRare.S);
            if (mstCard.CardRare == (int)Configuration.eCardRare.S)
            {
                // S cards load their name image by card id rather than by the rarity and CharaId
                // name format.
                yield return StartCoroutine(this.SetSCardNameResource(_mstID));
            }
            else
            {
                // SR cards load their name image under the UR rarity value.
                yield return StartCoroutine(this.SetCardNameResource(_mstID, mstCard.CardRare == (int)Configuration.eCardRare.SR ? (int)Configuration.eCardRare.UR : mstCard.CardRare));
            }

            //家紋表示設定
            this.SetCrest(mstCard);

            //カード横曲線表示設定
            this.SetCurve(mstCard);
        }//if (mstCard != null)

        //完了処理
        //装飾パーツはCGで0パディングしたものを取得してくるのでカードが未所持の場合は非表示にしてあげる
        m_DecorationObj.SetActive(_mstID != 0);
        // Set only after every awaited load has finished; this class never sets it back to false.
        this.isInitialized = true;
    }

    /// <summary>
    /// 家紋の表示可否と表示内容を切り替える
    /// </summary>
    /// <param name="_mstCard"></param>
    private void SetCrest(MasterCardData _mstCard)
    {
        //SRカードは家紋表示しない
        m_FamilyCrestIcon.gameObject.SetActive(_mstCard.CardRare != (int)Configuration.eCardRare.S);
        // The crest stays hidden for S. If the chara or union master is missing, the icon
        // keeps whatever sprite it had before.
        if (_mstCard.CardRare != (int)Configuration.eCardRare.S)
        {
            // Crest lookup chain: card master to chara master by CharaId, then to union master by
            // UnionId; each missing step stops the lookup.
            var charaMst = MasterBase<MasterCharaData>.Get(_mstCard.CharaId.ToString());
            if (charaMst != null)
            {
                var unionMst = MasterBase<MasterUnionData>.Get(charaMst.UnionId.ToString());
                if (unionMst != null)
                {
                    // SR uses the fixed "r" prefix instead of its rarity text.
                    if(_mstCard.CardRare == (int)Configuration.eCardRare.SR)
                    {
                        m_FamilyCrestIcon.SetSprite(this.m_CardFrameAtlas.GetSprite(string.Format(this.CARD_CREST_ICON_BASE_NAME, this.CARD_CREST_RARE_NAME, unionMst.UnionId.ToString(THREE_DIGIT_FORMAT))), false);
                    }
                    else
                    { 
                        // Non-SR cards use their short rarity text as the first placeholder and
                        // the padded union id as the second.
                        m_FamilyCrestIcon.SetSprite(this.m_CardFrameAtlas.GetSprite(string.Format(this.CARD_CREST_ICON_BASE_NAME, SenkokuUtil.GetSmallRarityText(_mstCard.CardRare), unionMst.UnionId.ToString(THREE_DIGIT_FORMAT))), false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// カードに付与される特殊なフレームの表示可否と表示内容を切り替える
    /// </summary>
    /// <param name="_mstCard"></param>
    private void SetCurve(MasterCardData _mstCard)
    {
        //曲線はSR、SSRのみ
        this.m_CardCurve.gameObject.SetActive(_mstCard.CardRare == (int)Configuration.eCardRare.SR || _mstCard.CardRare == (int)Configuration.eCardRare.UR);
        // Only SR and UR cards show the curve; it is hidden for every other rarity.
        if (_mstCard.CardRare == (int)Configuration.eCardRare.SR || _mstCard.CardRare == (int)Configuration.eCardRare.UR)
        {
            // The curve sprite is chosen by the card's short rarity text.
            this.m_CardCurve.SetSprite(m_CardFrameAtlas.GetSprite(string.Format(this.CARD_CURVE_FRAME_BASE_NAME, SenkokuUtil.GetSmallRarityText(_mstCard.CardRare))), false);
        }
    }

    /// <summary>
    /// リソースの開放処理
    /// </summary>
	private void resourceRelease()
    {
        // Keys are unloaded but not removed from the list; OnDestroy is the caller shown here.
        for(int i = 0; i < this.m_CardInfoResourceKey.Count; ++i)
        {
            ResourceLoad.Unload(this.m_CardInfoResourceKey[i]);
        }
    }

    /// <summary>
    /// カードイラスト情報のみを開放する
    /// </summary>
    public void CardImageResourceRelease()
    {
        // Rebuilds the illustration key from the current cardId; nothing is unloaded unless that
        // key was recorded by a load.
        var cardImageKey = ResourceObj.MakeResourceFlg(24, 4, cardId, 6, 3);

        if(this.m_CardInfoResourceKey.Contains(cardImageKey))
        {
            // The key is removed before unloading so that OnDestroy does not unload it a second
            // time.
            this.m_CardInfoResourceKey.Remove(cardImageKey);
            ResourceLoad.Unload(cardImageKey);
        }
    }

    /// <summary>
    /// 不要になった時点で描画情報を開放する
    /// </summary>
    void OnDestroy()
    {
        this.resourceRelease();
    }

    /// <summary>
    /// フラグがオンの場合カード全体にBlackOutImageの色が乗る
    /// </summary>
    /// <param name="color"></param>
    /// <param name="isOn"></param>
    public void SetBlackout(Color color, bool isOn = true)
    {
        // The color is applied even when isOn is false, so a later call that only switches the
        // object on shows the last color set.
        this.m_BlackOutImage.color = color;
        this.m_BlackOutImage.gameObject.SetActive(isOn);
    }
}
