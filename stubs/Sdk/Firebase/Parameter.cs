// Stand-in for the Firebase Analytics SDK (Firebase.Analytics.Parameter): a named event value.
namespace Firebase.Analytics
{
    /// <summary>
    /// Only string and long values can be built here, while Firebase's Parameter also has a
    /// constructor that takes a double.
    /// </summary>
    public class Parameter
    {
        readonly string name;
        readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString()
        {
            return name + "=" + value;
        }
    }
}
