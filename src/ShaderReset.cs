/*
 * On Awake, looks up a shader by its configured name and assigns it to the configured material and
 * to the material of an Image on the same object, when either one is present.
 */
using UnityEngine;

/// <summary>
/// シェーダーを動的に割り当て直すスクリプト
/// </summary>
public class ShaderReset : MonoBehaviour {

	//! @brief	セットしたいシェーダー名
	[SerializeField] string m_ShaderName;

	//! @brief	セットするマテリアル
	[SerializeField] Material m_Material;
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		//------------------------------
		// マテリアル
		//------------------------------
		if (null != m_Material)
		{
			m_Material.shader = Shader.Find(m_ShaderName);
		}

		//------------------------------
		// イメージ
		//------------------------------
		if (null != GetComponent<UnityEngine.UI.Image>())
		{
			// The Image's material object stays in place; only its shader is replaced.
			GetComponent<UnityEngine.UI.Image>().material.shader = Shader.Find(m_ShaderName);
		}
	}
	
}
