/*
 * Feeds 50 entries to NewsItemListCreator with alternating heights. Init computes the total
 * content length using the same even/odd rule that the callback uses to size each item. The
 * callback writes the index into the item's text and sets its height to 202 for even indexes and
 * 152 for odd ones.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 横スクロール利用サンプル
/// </summary>
public class NewsItemListCreateSample : MonoBehaviour {
	[SerializeField] private RectTransform m_Item = null;
	[SerializeField] private NewsItemListCreator m_NewsItemListCreator = null;

	private int maxCount = 50;

	// Use this for initialization
	void Start () {
		Init ();
	}


	/// <summary>
	/// 初期化時に使った方がわかりやすく表示できます。
	/// 今回はサンプルの為、画面表示時に出力と共に処理を実行
	/// </summary>
	private void Init()
	{
		float contentSize = 0;

		// Example: 25 even items × 202 = 5050, plus 25 odd items × 152 = 3800, gives 8850, which
		// is passed as contentSize.
		for ( int i = 0; i < maxCount; i++) {
			if (i % 2 == 0) {
				contentSize += 202;
			} else {
				contentSize += 152;
			}
		}
		m_NewsItemListCreator.Init (maxCount, m_Item, OnItemUpdateCallback, null, contentSize);
	}

	/// <summary>
	/// アイテムを初期化する関数。
	/// このコールバック関数の中でデータを更新してください
	/// </summary>
	/// <param name="count">アイテムに与えられた連番(それ以外の方法で設定した場合AddListをすると連番が飛びます)</param>
	private void OnItemUpdateCallback( int count, GameObject obj ) {
		//Itemサイズを取得
		obj.GetComponentInChildren<Text>().text = count.ToString ();
		RectTransform rect = obj.GetComponent<RectTransform> ();
		Vector2 vec = rect.sizeDelta;
		//偶数か奇数かでサイズ変更をしている
		//流し込むアイテムに限らなければYの値は使われませんのでXに変更してください
		if (count%2 == 0) {
			vec.y = 202f;
		} else {
			vec.y = 152f;
		}
		rect.sizeDelta = vec;
	}
}
