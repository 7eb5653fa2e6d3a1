// A plain stand-in for ArabicSupport (text shaping, not rebuilt): text is passed through unchanged.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str)
        {
            return str;
        }
    }
}
