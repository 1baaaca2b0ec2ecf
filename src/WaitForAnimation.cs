using UnityEngine;

/// <summary>
/// A custom yield instruction that keeps a coroutine waiting while one animator layer stays in the
/// state it held at construction and has not yet reached normalized time 1.
/// </summary>
public class WaitForAnimation : CustomYieldInstruction
{
    #region Member Variable (Private)

    private Animator m_animator;
    private int      m_lastStateHash;
    private int      m_layerNo;

    #endregion

    #region Method (Public)

    public	WaitForAnimation( Animator animator, int layerNo )
    {
        // The state hash is captured now, so the instruction must be created after the target
        // animation has already started.
        this.Init(animator, layerNo, animator.GetCurrentAnimatorStateInfo(layerNo).fullPathHash);
    }

    #endregion

    #region Method (Private)

    private	void		Init( Animator animator, int layerNo, int hash )
    {
        m_layerNo       = layerNo;
        m_animator      = animator;
        m_lastStateHash = hash;
    }

    #endregion

    #region Properties (Public)

    public	override bool	keepWaiting
    {
        get
        {
            AnimatorStateInfo animatorState = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);
            // Waiting ends when the state changes or when the first loop completes, whichever
            // comes first.
            bool continueWait               = animatorState.fullPathHash == m_lastStateHash && animatorState.normalizedTime < 1.0f;

            return continueWait;
        }
    }

    #endregion
}
