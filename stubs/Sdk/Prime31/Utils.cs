// Stand-in for the Prime31 plugins' helper (Prime31.Utils): writes an object to standard error.
using System;
using System.Collections;
using System.Linq;

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object obj)
        {
            string text;
            if (obj == null)
            {
                text = "null";
            }
            else if (obj is IEnumerable list && !(obj is string))
            {
                text = "[" + string.Join(", ", list.Cast<object>()) + "]";
            }
            else
            {
                text = obj.ToString();
            }
            Console.Error.WriteLine("[Prime31] " + text);
        }
    }
}
