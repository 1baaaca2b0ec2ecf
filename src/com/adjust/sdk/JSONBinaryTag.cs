/*
 * Numeric tags 1 to 7 naming array, class and typed value kinds for binary JSON data.
 */
using UnityEngine;
using System;

namespace com.adjust.sdk
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }
}
