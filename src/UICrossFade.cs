/*
 * Cross-fades a UI Image to a new sprite. The outgoing sprite and color are copied onto a child
 * Image that is created on demand and fills the parent; that copy fades from its current alpha to
 * 0 while the main Image, now showing the new sprite, fades from 0 to the target alpha. A new call
 * stops both running fades before starting its own. Passing the sprite already shown returns at
 * once, with no fade and no onFinish call. The overload without a color keeps the Image's current
 * color, so the fade-in aims at its present alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Image))]
public class UICrossFade : MonoBehaviour
{
	/// <summary>
	/// Handle for the fade-out of subImage; it is stopped before a new one starts so two coroutines
	/// never write the same alpha.
	/// </summary>
	private Coroutine m_FadeCoroutine;

	/// <summary>
	/// Handle for the fade-in of image; only this fade is given onFinish, so the callback is tied
	/// to the new picture reaching its alpha.
	/// </summary>
	private Coroutine m_SubFadeCoroutine;

	private Image m_Image;

	public Image image
    {
        get
        {
            //Imageが指定されていない場合は自前で取得
            return m_Image ?? (m_Image = GetComponent<Image>());
        }
    }

	/// <summary>
	/// Child Image that shows the previous sprite during a fade; it is built on the first access to
	/// subImage and then kept.
	/// </summary>
	private Image m_SubImage;

    //subImageはなかったら自動で生成
    private Image subImage
    {
        // Anchors 0 to 1 with zero sizeDelta and anchoredPosition make the child's rect match the
        // parent's. As a child it draws over the parent, so the old picture stays on top while it
        // fades out.
        get
        {
            //SubImageはImage imageのコピーが主な役割のため、
            //インスペクターに依存が少ないように自動で生成できるようにする
            if (m_SubImage == null)
            {
                //SubImageの生成
                RectTransform subImageRect = new GameObject("SubImage").AddComponent<RectTransform>();
                //生成したオブジェクトにImageコンポーネントを追加
                m_SubImage = subImageRect.gameObject.AddComponent<Image>();
                //SubImageがImageの子になるように設定
                subImageRect.SetParent(transform);
                //ピボットを同じにする
                subImageRect.pivot = image.rectTransform.pivot;
                //スケールを等倍にする
                subImageRect.localScale = Vector3.one;
                //親全体に広げる
                subImageRect.anchorMin = Vector2.zero;
                //親全体に広げる
                subImageRect.anchorMax = Vector2.one;
                //位置を同じにする
                subImageRect.anchoredPosition = Vector2.zero;
                //サイズを同じにする
                subImageRect.sizeDelta = Vector2.zero;

                //アスペクト比を維持
                m_SubImage.preserveAspect = true;
            }
            return m_SubImage;
        }
    }

    /// <summary>
    /// 写真をフェードで遷移させる
    /// </summary>
    /// <param name="sprite">次の写真</param>
    /// <param name="time">クロスフェードに掛かる時間</param>
    /// <param name="color">次の写真の色</param>
    /// <param name="onFinish">終了時の処理</param>
    public void CrossFade(Sprite sprite, float time, Color color, Action onFinish = null)
    {
        //同じ画像が指定されていたら終了
        if (image.sprite == sprite) return;

        //SubImageにImageの内容をコピー
        subImage.sprite = image.sprite;

        //同じ色を指定
        subImage.color = image.color;

        //次の画像を渡す
        image.sprite = sprite;

        //指定した色を適応
        image.color = color;

        //フェードアウトコルーチン
        {
            //実行中のコルーチンがあったら実行を終わらせる
            if (m_FadeCoroutine != null) StopCoroutine(m_FadeCoroutine);

            //subImageの現在のアルファ値を保持
            float prevAlpha = subImage.color.a;

            //コルーチンを代入
            m_FadeCoroutine = StartCoroutine(Easing.RateTimeEasing(time, ((r) => subImage.SetAlpha(Mathf.Lerp(prevAlpha, 0f, r)))));
        }

        //フェードインコルーチン
        {
            //実行中のコルーチンがあったら実行を終わらせる
            if (m_SubFadeCoroutine != null) StopCoroutine(m_SubFadeCoroutine);

            //指定した色のアルファ値を目標にする
            float nextAlpha = color.a;

            //実行するコルーチンを決める　終了時にプログラム実行
            m_SubFadeCoroutine = StartCoroutine(Easing.RateTimeEasing(time, ((r) => image.SetAlpha(Mathf.Lerp(0f, nextAlpha, r))), onFinish));
        }
    }

    /// <summary>
    /// 現在の色のままクロスフェードする
    /// </summary>
    /// <param name="sprite">写真</param>
    /// <param name="time">時間</param>
    /// <param name="onFinish">終了時の処理</param>
    public void CrossFade(Sprite sprite, float time, Action onFinish = null)
    {
        //上の処理を実行する。
        CrossFade(sprite, time, image.color, onFinish);
    }
}
