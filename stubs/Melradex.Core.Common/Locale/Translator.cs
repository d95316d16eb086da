// Stand-in for the maker's libraries: the translator, with the one language there is.
namespace Melradex.Core.Locale.Localization
{
    public class Translator
    {
        public static Translator Instance { get; } = new Translator();

        public string Localize(string text, int id)
        {
            return text;
        }
    }
}
