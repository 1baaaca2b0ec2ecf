/*
 * Fills and closes a window that lists one category's bonus entries. Init clears earlier rows,
 * shows the title, the percentage and a max marker, then creates one PersonalMapCategoryItem per
 * bonus value. WindowClose hides the window and runs the callback stored by the latest Init.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーソナル情報ウィンドウ
/// </summary>
public class PersonalCategoryWindow : MonoBehaviour
{
    [SerializeField] private PersonalMapCategoryItem m_ParamItem;
    [SerializeField] private UnityEngine.UI.Text m_ParamTitleLbl;
    [SerializeField] private UnityEngine.UI.Text m_ParamPointLbl;
    [SerializeField] private GameObject m_ContentRoot;
    [SerializeField] private GameObject m_MaxLblObj;
    private System.Action m_CloseCallback;

    private const int MAX_CATEGORY_PARAM = 100;

    /// <summary>
    /// 全パーソナル情報の処理
    /// </summary>
    public void Init(string paramTitle, int paramPoint,
        List<int> bonusValueList, List<string> statusNameList, List<bool> completeBonusFlgList,
        System.Action closeCallback)
    {
        m_CloseCallback = closeCallback;
        //初期化
        if(m_ContentRoot.transform.childCount != 0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and every old row is removed.
            for (int idx = 0; idx < m_ContentRoot.transform.childCount; idx++)
            {
                Destroy(m_ContentRoot.transform.GetChild(idx).gameObject);
            }
        }

        //最大値用
        if (paramPoint >= MAX_CATEGORY_PARAM)
        {
            m_MaxLblObj.SetActive(true);
        }
        else
        {
            m_MaxLblObj.SetActive(false);
        }

        m_ParamTitleLbl.text = paramTitle;
        m_ParamPointLbl.text = paramPoint.ToString() + GlobalTextID.PERCENT_FORMAT;

        bool isComp = false;
        // The three lists are read in parallel by index, so statusNameList and
        // completeBonusFlgList need at least as many entries as bonusValueList.
        for (int idx = 0; idx < bonusValueList.Count; idx++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(m_ParamItem.gameObject);
            obj.transform.SetParent(m_ContentRoot.transform);
            // Position and scale are reset after parenting so each row starts at the parent's
            // origin with unit scale.
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            PersonalMapCategoryItem catItem = obj.GetComponent<PersonalMapCategoryItem>();

            isComp = completeBonusFlgList[idx];
            catItem.Init(isComp, bonusValueList[idx].ToString(), statusNameList[idx]);
        }
    }

    /// <summary>
    /// クローズ
    /// </summary>
    public void WindowClose(bool isSe = true)
    {
        // The callback runs after the window is hidden; pass false to close without the sound.
        if (isSe){
            SoundManager.PlaySE(3u);
        }
        gameObject.SetActive(false);

        if (m_CloseCallback != null) {
            m_CloseCallback.Invoke();
        }
    }
}
