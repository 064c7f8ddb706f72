/*
 * ToSafeString: the object's text, or "" for null.
 */
namespace System
{
    public static class ObjectExtensions
    {
        public static string ToSafeString(this object obj)
        {
            return obj == null ? "" : obj.ToString();
        }
    }
}
