// Stand-in for the ArabicSupport plug-in: shaping Arabic letters is the renderer's part, so Fix
// returns the text it is given.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            return str;
        }
    }
}
