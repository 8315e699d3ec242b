/*
 * Hands out two shared boxed bool objects, so boxing true or false repeatedly reuses one instance
 * rather than allocating each time.
 */
namespace EPFD_Static
{
    internal static class BooleanBoxes
    {
        public static readonly object TrueBox = true;
        public static readonly object FalseBox = false;

        public static object Box(bool value)
        {
            if (value)
            {
                return TrueBox;
            }
            else
            {
                return FalseBox;
            }
        }
    }
}
