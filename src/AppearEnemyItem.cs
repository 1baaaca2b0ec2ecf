/*
 * Shows one enemy appearance entry: Init swaps the attribute icon sprite and sets the enemy name
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

//出現情報アイテム
public class AppearEnemyItem : MonoBehaviour
{
	[SerializeField]
	private Image m_AttrIconImg;
	[SerializeField]
	private Text m_EnemyNameTxt;

	//初期化
	public void Init( Sprite elementSpr, string enemyName )
	{
		//属性アイコンの差し替え
		m_AttrIconImg.SetSprite( elementSpr );

		//敵の名前
		m_EnemyNameTxt.text = enemyName;
	}
}
