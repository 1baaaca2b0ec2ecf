/*
 * Extension helpers for Unity transforms, UI images, strings and collections. The transform
 * helpers read or write one component of local position, world position or local scale by copying
 * the struct, changing it and assigning it back. ToStringFields builds an indented, bracketed dump
 * of an object's fields by reflection and recurses into nested objects and arrays through itself.
 * GetLengthZenkau strips bracketed tags with GetWithoutColorCode, then weighs each character
 * through IsZenaku and GetByteNum.
 */
using System.Text;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public static class ClassExtension
{
	public static void SetParent(this Transform trans, GameObject parent)
	{
		// Called by class name because Transform has its own SetParent(Transform) instance method,
		// which C# would pick over this extension on a plain trans.SetParent(...) call.
		ClassExtension.SetParent(trans, parent.transform);
	}

	public static void SetParent(this Transform trans, Transform parent)
	{
		// Assigning the parent property keeps the world position, so the two resets below are what
		// zero the local position and restore unit local scale; rotation is left unchanged.
		trans.parent = parent;
		trans.SetPos(Vector3.zero);
		trans.SetScale(Vector3.one);
	}

	public static void SetPosX(this Transform t, float x)
	{
		// Vector3 is a struct, so the property value is copied, edited and written back; assigning
		// to localPosition.x directly does not compile.
		Vector3 setVector = t.transform.localPosition;
		setVector.x = x;
		t.transform.localPosition = setVector;
	}

	public static float GetPosX(this Transform t)
	{
		return t.transform.localPosition.x;
	}

	public static void SetPosY(this Transform t, float y)
	{
		Vector3 setVector = t.transform.localPosition;
		setVector.y = y;
		t.transform.localPosition = setVector;
	}

	public static float GetPosY(this Transform t)
	{
		return t.transform.localPosition.y;
	}

	public static void SetPosZ(this Transform t, float z)
	{
		Vector3 setVector = t.transform.localPosition;
		setVector.z = z;
		t.transform.localPosition = setVector;
	}

	public static float GetPosZ(this Transform t)
	{
		return t.transform.localPosition.z;
	}

	public static void SetPos(this Transform t, float x, float y, float z)
	{
		// All three components are overwritten, so the value read here only supplies the Vector3
		// being filled.
		Vector3 setVector = t.transform.localPosition;
		setVector.x = x;
		setVector.y = y;
		setVector.z = z;
		t.transform.localPosition = setVector;
	}
	public static void SetPos(this Transform t, Vector3 pos)
	{
		t.transform.localPosition = pos;
	}
	public static Vector3 GetPos(this Transform t)
	{
		return t.transform.localPosition;
	}

	public static void SetWorldPosX(this Transform t, float x)
	{
		Vector3 setVector = t.transform.position;
		setVector.x = x;
		t.transform.position = setVector;
	}

	public static float GetWorldPosX(this Transform t)
	{
		return t.transform.position.x;
	}

	public static void SetWorldPosY(this Transform t, float y)
	{
		Vector3 setVector = t.transform.position;
		setVector.y = y;
		t.transform.position = setVector;
	}

	public static float GetWorldPosY(this Transform t)
	{
		return t.transform.position.y;
	}

	public static void SetWorldPosZ(this Transform t, float z)
	{
		Vector3 setVector = t.transform.position;
		setVector.z = z;
		t.transform.position = setVector;
	}

	public static float GetWorldPosZ(this Transform t)
	{
		return t.transform.position.z;
	}

	public static void SetWorldPos(this Transform t, float x, float y, float z)
	{
		Vector3 setVector = t.transform.position;
		setVector.x = x;
		setVector.y = y;
		setVector.z = z;
		t.transform.position = setVector;
	}

	public static void SetWorldPos(this Transform t, Vector3 pos)
	{
		t.transform.position = pos;
	}

	public static Vector3 GetWorldPos(this Transform t)
	{
		return t.transform.position;
	}

	public static void SetScaleX(this Transform t, float x)
	{
		Vector3 setVector = t.transform.localScale;
		setVector.x = x;
		t.transform.localScale = setVector;
	}

	public static float GetScaleX(this Transform t)
	{
		return t.transform.localScale.x;
	}

	public static void SetScaleY(this Transform t, float y)
	{
		Vector3 setVector = t.transform.localScale;
		setVector.y = y;
		t.transform.localScale = setVector;
	}

	public static float GetScaleY(this Transform t)
	{
		return t.transform.localScale.y;
	}

	public static void SetScaleZ(this Transform t, float z)
	{
		Vector3 setVector = t.transform.localScale;
		setVector.z = z;
		t.transform.localScale = setVector;
	}

	public static float GetScaleZ(this Transform t)
	{
		return t.transform.localScale.z;
	}

	public static void SetScale(this Transform t, float x, float y, float z)
	{
		Vector3 setVector = t.transform.localScale;
		setVector.x = x;
		setVector.y = y;
		setVector.z = z;
		t.transform.localScale = setVector;
	}

	public static void SetScale(this Transform t, Vector3 pos)
	{
		t.transform.localScale = pos;
	}

	public static Vector3 GetScale(this Transform t)
	{
		return t.transform.localScale;
	}

	/// <summary>
	/// True for every non-string reference type, arrays included, except string[] and int[];
	/// ToStringFields defers non-null fields matching this to its nested pass.
	/// </summary>
	private static bool IsCheckClassType(FieldInfo f)
	{
		if (!f.FieldType.IsClass)
		{
			return false;
		}
		Type type = f.FieldType;
		if (type == typeof(string) || type == typeof(string[]) || type == typeof(int[]))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Joins elements with commas, writing "null" for null elements; e.g. {"a", null, "b"} gives
	/// "a,null,b". A null array gives "null" and an empty array gives an empty string.
	/// </summary>
	private static string ToStringFieldsArray<T>(T[] values)
	{
		if (values == null)
		{
			return "null";
		}
		if (values.Length == 0)
		{
			return string.Empty;
		}
		string str = values[0] != null ? values[0].ToString() : "null";
		for (int i = 1; i < values.Length; ++i)
		{
			str += ",";
			if (values[i] == null)
			{
				str += "null";
			}
			else
			{
				str += values[i];
			}
		}
		return str;
	}

	/// <summary>
	/// Writes "[objName]" at the given indent, then each simple field as "[name][value]" one tab
	/// deeper, then nested objects and arrays recursively at that deeper indent.
	/// </summary>
	public static string ToStringFields<T>(this T obj, string space, string objName) where T : class
	{
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Append(space + "[" + objName + "]" + Environment.NewLine);
		space += "\t";
		List<FieldInfo> fieldInfoList = new List<FieldInfo>();
		var fieldArray = obj.GetType().GetFields(
			BindingFlags.IgnoreCase |
			BindingFlags.Instance |
			BindingFlags.Public |
			BindingFlags.NonPublic);
		foreach (var f in fieldArray)
		{
			string fName = f.Name;
			string fValue = (f.GetValue(obj) != null ? f.GetValue(obj).ToString() : "null");
			// A field is treated as null when its ToString text is "null", so such fields stay in
			// this pass even if their type is a class.
			if (fValue != "null" && IsCheckClassType(f))
			{
				fieldInfoList.Add(f);
				continue;
			}
			string fString = string.Empty;
			// Reached only by null arrays or by string[] and int[], since other non-null arrays
			// were deferred above; an array type not listed leaves the value empty.
			if (f.FieldType.IsArray)
			{
				Type fType = f.FieldType;
				if (fType == typeof(bool[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as bool[]);
				}
				else if (fType == typeof(byte[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as byte[]);
				}
				else if (fType == typeof(sbyte[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as sbyte[]);
				}
				else if (fType == typeof(char[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as char[]);
				}
				else if (fType == typeof(decimal[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as decimal[]);
				}
				else if (fType == typeof(double[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as double[]);
				}
				else if (fType == typeof(float[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as float[]);
				}
				else if (fType == typeof(int[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as int[]);
				}
				else if (fType == typeof(uint[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as uint[]);
				}
				else if (fType == typeof(long[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as long[]);
				}
				else if (fType == typeof(ulong[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as ulong[]);
				}
				else if (fType == typeof(short[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as short[]);
				}
				else if (fType == typeof(ushort[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as ushort[]);
				}
				else if (fType == typeof(string[]))
				{
					fString = ToStringFieldsArray(f.GetValue(obj) as string[]);
				}
			}
			else
			{
				// Auto-property backing fields are named like "<Age>k__BackingField": gpos is 0,
				// LastIndexOf('>') is 4, so Substring(1, 3) yields "Age".
				int gpos = fName.IndexOf('<');
				if (gpos >= 0)
				{
					fName = fName.Substring(gpos + 1, fName.LastIndexOf('>') - 1);
				}
				fString = fValue;
			}
			strBuilder.Append(space + string.Format("[{0}][{1}]", fName, fString) + Environment.NewLine);
		}
		foreach (var f in fieldInfoList)
		{
			string fName = f.Name;
			int gpos = fName.IndexOf('<');
			if (gpos >= 0)
			{
				fName = fName.Substring(gpos + 1, fName.LastIndexOf('>') - 1);
			}
			if (f.FieldType.IsArray)
			{
				strBuilder.Append(space + "[" + fName + "]" + Environment.NewLine);
				Array fArray = f.GetValue(obj) as Array;
				// Copying into object[] boxes value-type elements so each one can go through
				// ToStringFields.
				object[] fValues = new object[fArray.Length];
				Array.Copy(fArray, fValues, fArray.Length);
				for (int i = 0; i < fValues.Length; ++i)
				{
					string setFilename = fName + "[" + i + "]";
					if (fValues[i] == null)
					{
						strBuilder.Append(space + "\t[" + setFilename + "]" + Environment.NewLine);
						strBuilder.Append(space + "\t\t[null]" + Environment.NewLine);
					}
					else
					{
						// Elements get an extra tab and a name such as "items[2]"; null elements
						// instead produce a name line followed by a "[null]" line.
						strBuilder.Append(fValues[i].ToStringFields("\t" + space, setFilename));
					}
				}
			}
			else
			{
				strBuilder.Append(f.GetValue(obj).ToStringFields(space, fName));
			}
		}
		return strBuilder.ToString();
	}

	/// <summary>
	/// Drops every character from '[' through the next ']', e.g. "ab[ff0000]cd" gives "ab" plus
	/// "cd" = "abcd"; an unclosed '[' drops the rest of the string.
	/// </summary>
	public static string GetWithoutColorCode(this string str)
	{
		bool isCheckColorCode = false;
		char[] chars = str.ToCharArray();
		string resultString = string.Empty;
		for (int i = 0; i < chars.Length; ++i)
		{
			if (chars[i] == '[')
			{
				isCheckColorCode = true;
			}
			else if (chars[i] == ']')
			{
				isCheckColorCode = false;
			}
			else if (!isCheckColorCode)
			{
				resultString += chars[i];
			}
		}
		return resultString;
	}

	/// <summary>
	/// Characters for which IsZenaku holds count 2 and others 1, then the total is halved rounding
	/// up: "aあ" gives 1 + 2 = 3, and 3 / 2 + 3 % 2 = 2.
	/// </summary>
	public static int GetLengthZenkau(this string str)
	{
		string displayWithoutColorCodeStr = str.GetWithoutColorCode();
		char[] displayWithoutColorCodeChars = displayWithoutColorCodeStr.ToCharArray();
		int lengthNum = 0;
		for (int i = 0; i < displayWithoutColorCodeChars.Length; ++i)
		{
			lengthNum += displayWithoutColorCodeChars[i].IsZenaku() ? 2 : 1;
		}
		return lengthNum / 2 + lengthNum % 2;
	}

	/// <summary>
	/// Only characters that take three or more UTF-8 bytes qualify, so two-byte characters count as
	/// single width.
	/// </summary>
	public static bool IsZenaku(this char c)
	{
		int byteNum = c.ToString().GetByteNum();
		return byteNum > 2;
	}
	
	public static int GetByteNum(this string str)
	{
		Encoding encoding = Encoding.GetEncoding("UTF-8");
		return encoding.GetByteCount(str);
	}

	/// <summary>
	/// With CL_DEBUG undefined, the compiler removes every call to this method, including
	/// evaluation of its argument.
	/// </summary>
	[Conditional("CL_DEBUG")]
	public static void DebugLog<T>(this T obj) where T : class
	{
	}

	/// <summary>
	/// Only ICollection&lt;T&gt; instances are checked for emptiness; any other non-null
	/// enumerable, such as a lazy query, returns false without being enumerated.
	/// </summary>
	public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
	{
		if (enumerable == null)
		{
			return true;
		}
		var col = enumerable as ICollection<T>;
		return (col != null) && (col.Count < 1);
	}

	/// <summary>
	/// Swaps two entries in place when the sequence is an IList&lt;T&gt;, arrays included, and does
	/// nothing otherwise; indexes out of range make the indexer throw.
	/// </summary>
	public static void ReplaceElement<T>(this IEnumerable<T> enumerable, int indexA, int indexB)
	{
		if (enumerable == null)
		{
			return;
		}
		var list = enumerable as IList<T>;
		if (list != null)
		{
			T tmpD = list[indexA];
			list[indexA] = list[indexB];
			list[indexB] = tmpD;
		}
	}

	public static void SetAlpha(this Image image, float alpha)
	{
		// Color is a struct, so it is copied, its alpha set, then assigned back to take effect.
		Color alphaSetColor = image.color;
		alphaSetColor.a = alpha;
		image.color = alphaSetColor;
	}
}
