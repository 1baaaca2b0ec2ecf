/*
 * Holds an atlas reference and a sprite name; replacing the atlas sends the current name through
 * the SpriteName setter again.
 */
using UnityEngine;

/// <summary>
/// UIImageCustom
/// </summary>
public class UIImageCustom : MonoBehaviour
{
    /// <summary>
    /// Atlas
    /// </summary>
    [SerializeField]
    private UnityUIAtlas m_Atlas = null;

    /// <summary>
    /// SpriteName
    /// </summary>
    [SerializeField]
    private string m_SpriteName;


    /// <summary>
    /// アトラス
    /// </summary>
    public UnityUIAtlas Atlas
    {
        get
        {
            return this.m_Atlas;
        }
        set
        {
            if (this.m_Atlas != value)
            {
                this.m_Atlas = value;
                if (!string.IsNullOrEmpty(this.m_SpriteName))
                {
                    var tmpSpriteName = this.m_SpriteName;
                    // Clearing the field first makes the setter see the name as new, so it is
                    // assigned again rather than skipped as equal.
                    this.m_SpriteName = string.Empty;
                    this.SpriteName = tmpSpriteName;
                }
            }
        }
    }

    /// <summary>
    /// SpriteName
    /// </summary>
    public string SpriteName
    {
        get
        {
            return this.m_SpriteName;
        }
        set
        {
            // Null or empty input stores string.Empty, and does nothing if the name is already
            // empty.
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(this.m_SpriteName))
                {
                    return;
                }
                this.m_SpriteName = string.Empty;
            }
            else if (this.m_SpriteName != value)
            {
                this.m_SpriteName = value;
            }
        }
    }

}
