using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 縦スクロール利用サンプル
/// </summary>
public class ItemListCreateSample : MonoBehaviour {
	[SerializeField] private RectTransform m_Item = null;
	[SerializeField] private ItemListCreator m_ItemListCreator = null;

	private int maxCount = 500;

	// Use this for initialization
	void Start () {
		// Passes 500 data entries to the creator, which shows them through a few recycled items.
		// The callback writes each item's data index into its Text.
		m_ItemListCreator.Init (maxCount, m_Item, OnItemUpdateCallback);
	}

	/// <summary>
	/// アイテムを初期化する関数。
	/// このコールバック関数の中でデータを更新してください
	/// </summary>
	/// <param name="count">アイテムに与えられた連番(それ以外の方法で設定した場合AddListをすると連番が飛びます)</param>
	private void OnItemUpdateCallback( int count, GameObject obj ) {
		obj.GetComponent<Text> ().text = count.ToString ();
	}
}
