/*
 * Shows a reward popup. Open starts one texture load per reward entry, and each load that
 * completes spawns a copy of the item prefab under the parent and records its load key so
 * OnDestroy can unload it. The caller's callback is stored and run from the end-of-close event,
 * then cleared so a later close event does not run it again. OnEnter is the back action and closes
 * only when no open or close animation is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupADVReward : PopupBase
{
    [HeaderAttribute("--獎勵道具")]
    [SerializeField]
    private GameObject m_Item;
    [HeaderAttribute("--獎勵道具的父項")]
    [SerializeField]
    private GameObject m_ItemParent;

    [HeaderAttribute("--文字")]
    [SerializeField]
    private UnityEngine.UI.Text m_Lebel;

    /// <summary>
    /// Keys returned by the texture loader, unloaded in OnDestroy; null until Open runs, which is
    /// why OnDestroy checks it.
    /// </summary>
    private List<ulong> m_uKeyList = null;

    private Action m_OnClickCallback = null;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_uKeyList != null)
        {
            for (int i = 0; i < m_uKeyList.Count; i++)
            {
                ResourceLoad.Unload(m_uKeyList[i]);
            }
        }
    }

    public void Open(string title, string text, List<Data_RewardData> _rewardList, Action _onClickCallback)
    {
        m_OnClickCallback = _onClickCallback;
        m_uKeyList = new List<ulong>();

        gameObject.SetActive(true);

        for (int i = 0; i < _rewardList.Count; i++)
        {
            // Copies the loop index so each load callback reads its own reward entry instead of
            // the loop variable's final value.
            int dataIndex = i;
            StartCoroutine(ResourceLoad.LoadRewardTexture(_rewardList[dataIndex].reward_type_value, (Configuration.eRewardType)_rewardList[dataIndex].reward_type,
                    (uKey, resourceObj, sprite) =>
                    {
                        GameObject go = GameObject.Instantiate(m_Item);
                        Util.Attach(m_ItemParent, go);
                        go.GetComponent<RewardItem>().Init
                            (
                             sprite,
                             _rewardList[dataIndex].reward_count,
                             (Configuration.eRewardType)_rewardList[dataIndex].reward_type,
                             _rewardList[dataIndex].reward_type_value
                            );

                        // A key is recorded only once its load callback has run.
                        m_uKeyList.Add(uKey);
                    }));
        }

        m_Lebel.text = text;

        Open(title, OnEnter);
        // A handler is added on every call to Open; clearing the callback after the first run
        // keeps it from firing twice.
        this.onEndCloseEvent += (PopupBase pop) =>
        {
            if (m_OnClickCallback != null)
            {
                m_OnClickCallback();
                m_OnClickCallback = null;
            }
        };
    }

    public void OnEnter()
    {
        if (isAnimationing == false)
        {
            SoundManager.PlaySE(2);
            Close();
        }
    }
}
