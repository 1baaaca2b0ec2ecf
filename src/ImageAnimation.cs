/*
 * Plays a looping frame animation on a UI Image, taking sprites named from a number range out of
 * an atlas and swapping them at a fixed interval. Start fills the sprite array through
 * RebuildAnimation before calling Reset, so the array exists before anything indexes it.
 * LateUpdate advances m_NextIndex and wraps it to 0. Reset shows the first frame and restarts the
 * timer.
 */
using System;
using UnityEngine;

/// <summary>
/// Image連番アニメーションScript
/// </summary>
public class ImageAnimation : MonoBehaviour
{

	#region property

	/// <summary>ターゲット</summary>
	[SerializeField, Tooltip("目標")]
	private UnityEngine.UI.Image m_TargetImage;

	/// <summary>アトラス</summary>
	[SerializeField, Tooltip("圖表")]
	private UnityUIAtlas m_Atlas;

	/// <summary>開始番号</summary>
	[SerializeField, Tooltip("開始編號")]
	private int m_FromNo;

	/// <summary>終了番号</summary>
	[SerializeField, Tooltip("結束編號")]
	private int m_ToNo;

	/// <summary>再生間隔</summary>
	[SerializeField, Tooltip("播放間隔（秒）")]
	private float m_During;

	public enum FormatType
	{
		Prefix,
		Postfix,
		Format,
	}
	[SerializeField, Tooltip("指定為Sprite名稱格式的類型\nPrefix：結合前方字串\nPostfix：結合後方字串\nFormat：以string.Format指定")]
	private FormatType m_FormatType;


	/// <summary>経過時間</summary>
	[SerializeField]
	private float m_SpentTime;

	/// <summary>アニメーションSprite</summary>
	[SerializeField]
	private Sprite[] m_AnimationSprites;

	/// <summary>再生開始するか</summary>
	[SerializeField, Tooltip("是否於開始時播放")]
	private bool m_DoPlayWhenStart = true;

	/// <summary>Sprite名のフォーマット</summary>
	[SerializeField, Tooltip("Sprite名稱的格式")]
	private string m_FormatString = string.Empty;

	/// <summary>Nativeサイズに設定するか</summary>
	[SerializeField, Tooltip("是否顯示Sprite的原本尺寸")]
	private bool m_DoSetNativeSize = true;

	/// <summary>次のSprite</summary>
	private int m_NextIndex = 1;

	/// <summary>
	/// Only Start sets this, from m_DoPlayWhenStart; when it is false the frames never advance.
	/// </summary>
	private bool IsPlaying {get; set;}

	#endregion

	#region method


	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		this.IsPlaying = this.m_DoPlayWhenStart;

		// アニメーションSprite構築
		this.RebuildAnimation();
		// リセット
		this.Reset();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void LateUpdate()
	{
		if (this.IsPlaying == true) {
			// Reset shows frame 0, so the first swap shows frame 1; with three sprites the order
			// shown is 0, 1, 2, 0, 1, 2.
			if(this.m_SpentTime >= this.m_During){
				this.m_TargetImage.SetSprite( this.m_AnimationSprites[this.m_NextIndex] , this.m_DoSetNativeSize);
				++this.m_NextIndex;
				this.m_SpentTime = 0f;
			}
			
			if (this.m_NextIndex >= this.m_AnimationSprites.Length) {
				this.m_NextIndex = 0;
			}
			
			// Time is added after the timer is set back to 0, so the frame that swaps already
			// counts toward the next interval.
			this.m_SpentTime += TimeManager.deltaTime;
		}
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		this.m_SpentTime = 0f;

		if (this.m_TargetImage != null &&
		    this.m_AnimationSprites != null){

			this.m_TargetImage.SetSprite(this.m_AnimationSprites[0], this.m_DoSetNativeSize);
		}

		this.m_NextIndex = 1;
	}

	public void RebuildAnimation(){

		// With m_FormatString "a_" and number 3, Prefix gives "a_3" and Postfix gives "3a_";
		// Format with "a{0:00}" gives "a03".
		Func<int,string> getFormatName = null;
		switch(this.m_FormatType)
		{
		case FormatType.Prefix:
			getFormatName = (index) => { return this.m_FormatString + index;};
			break;
		case FormatType.Postfix:
			getFormatName = (index) => { return index + this.m_FormatString;};
			break;
		case FormatType.Format:
			getFormatName = (index) => { return string.Format(this.m_FormatString,index);};
			break;
		}

		// With m_FromNo 3 and m_ToNo 5 the array has 3 slots, holding the sprites for numbers 3, 4
		// and 5 in slots 0 to 2.
		this.m_AnimationSprites = new Sprite[this.m_ToNo - this.m_FromNo + 1];

		int arrayIndex = 0;
		for (int formatIndex = this.m_FromNo; formatIndex <= this.m_ToNo; formatIndex++)
		{
			var spriteName = getFormatName(formatIndex);
			this.m_AnimationSprites[arrayIndex] = 
				this.m_Atlas.GetSprite(spriteName);
			++arrayIndex;
		}
	}
	#endregion

}
