/*
 * String and object extensions; ValidAndEquals returns false for a null receiver, even when obj is
 * null too.
 */
namespace Talnotor.Helpers
{
    public static class Extensions
    {
        public static bool IsEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool ValidAndEquals(this object arg, object obj)
        {
            return arg != null && arg.Equals(obj);
        }
    }
}
