/*
 * Converts per-category values into 2D points of a radar chart. Each value is scaled against a
 * maximum of 110 to a distance from the center, and vertices are spread evenly around the circle
 * starting at -90 degrees. MapAdjustmenValue shifts and caps values, ConvertCoordinateList and
 * ConvertCoordinate place them, and ConvertPointCategory rotates finished point sets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 親密度ステータス用画像表示Utility
/// </summary>
public class PersonalMapConverter
{
	private const int RADIUS_PERSONAL_MAP = 355;
	public static readonly int SKINSHIP_PERSONAL_MAP_RADIUS = 257;
    private const int MAX_CATEGORY_PERSONAL = 110;
	private const int ADJUSTMENT_MAP_VALUE = 10;
	public static readonly int SKINSHIP_PERSONAL_MAP_POINT_ADJUST = 23;
	private const int MAP_RADIAN = 360;
    private const int MAP_ANGLE_COUNT = 5;
	private const float START_RADIAN = -90 * Mathf.Deg2Rad;

    /// <summary>
    /// 座標リスト取得
    /// </summary>
    public static List<Vector2> ConvertCoordinateList(List<int> pointList, int radius = RADIUS_PERSONAL_MAP)
	{
		List<Vector2> convertList = new List<Vector2>();

		if(pointList.Count == 0)
		{
			return convertList;
		}

		//座標を求める
		float point = 0;
		float anglePoint = (360.0f * Mathf.Deg2Rad) / pointList.Count;
		for (int idx = 0; idx < pointList.Count; idx++)
		{
			//座標をそのまま出力
			point = radius * ((float)pointList[idx] / MAX_CATEGORY_PERSONAL);
			float x = Mathf.Cos(START_RADIAN + (anglePoint * idx)) * point;    //コサインがX座標
			float y = Mathf.Sin(START_RADIAN + (anglePoint * idx)) * point;    //サインがy座標
			convertList.Add(new Vector2(x, y));
		}

		return convertList;
	}

	/// <summary>
	/// 座標取得
	/// </summary>
	public static Vector2 ConvertCoordinate(int point, int index, int radius = RADIUS_PERSONAL_MAP, int adjustLength = 0)
	{
		Vector2 convertSingle;

		// Unlike ConvertCoordinateList, the angle step is fixed for five vertices, and
		// adjustLength is added to the scaled distance, moving the point along the same direction.
		float anglePoint = (360.0f * Mathf.Deg2Rad) / MAP_ANGLE_COUNT;

		//座標をそのまま出力
		float setPoint = radius * ((float)point / MAX_CATEGORY_PERSONAL);
		float x = Mathf.Cos(START_RADIAN + (anglePoint * index)) * (setPoint + adjustLength);    //コサインがX座標
		float y = Mathf.Sin(START_RADIAN + (anglePoint * index)) * (setPoint + adjustLength);    //サインがy座標
		convertSingle = new Vector2(x, y);

		return convertSingle;
	}


    /// <summary>
    /// 座標情報を回転させる
    /// 
    /// ５角で作成しているとき画像をそのまま表示させるとズレが発生するため補正を行う
    /// </summary>
    public static List<List<Vector2>> ConvertPointCategory(List<List<Vector2>> vectorList)
	{
		var returnList = new List<List<Vector2>>();
		//回転行列値
		var anglePoint = 1 * 360.0f * Mathf.Deg2Rad / MAP_ANGLE_COUNT;
		var standerdPoint = 360.0f * Mathf.Deg2Rad / (MAP_ANGLE_COUNT * 2);
		for (int i = 0; i < vectorList.Count; i++)
		{
			var convertList = new List<Vector2>();
			for (int j = 0; j < vectorList[i].Count; j++)
			{
				float x = Mathf.Cos(anglePoint + standerdPoint) * vectorList[i][j].x + Mathf.Sin(anglePoint + standerdPoint) * vectorList[i][j].y;
				float y = Mathf.Cos(anglePoint + standerdPoint) * vectorList[i][j].y - Mathf.Sin(anglePoint + standerdPoint) * vectorList[i][j].x;
				convertList.Add(new Vector2(x, y));
			}
			returnList.Add(convertList);
		}

		return returnList;
	}


	/// <summary>
	/// マップ値に補正をかける
	/// </summary>
	public static List<List<int>> MapAdjustmenValue(List<List<int>> convertList)
	{
		for(int idx = 0; idx < convertList.Count; idx++)
		{
			for(int num = 0; num < convertList[idx].Count; num++)
			{
				convertList[idx][num] += ADJUSTMENT_MAP_VALUE;
                if (convertList[idx][num] > MAX_CATEGORY_PERSONAL)
                {
                    convertList[idx][num] = MAX_CATEGORY_PERSONAL;
                }
			}
		}

		return convertList;
	}

    /// <summary>
    /// マップ値に補正をかける
    /// </summary>
    public static List<int> MapAdjustmenValue(List<int> convertList)
    {
        for (int idx = 0; idx < convertList.Count; idx++)
        {
            convertList[idx] += ADJUSTMENT_MAP_VALUE;
            if (convertList[idx] > MAX_CATEGORY_PERSONAL)
            {
                convertList[idx] = MAX_CATEGORY_PERSONAL;
            }
        }

        return convertList;
    }
}
