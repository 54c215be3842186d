/*
 * Lowers a string and then title-cases it with the current culture, so "RUA DAS FLORES" becomes
 * "Rua Das Flores". Null or empty input gives an empty string. The work runs in Task.Run and
 * blocks on Result.
 */
using System.Globalization;
using System.Threading.Tasks;

namespace DRAREZA.Extensions
{
    public static class StringExtensions
    {
        public static string FirstCharToUpper(this string input) => Task.Run(() =>
        {
            return !string.IsNullOrEmpty(input) ? CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input.ToLower()) : string.Empty;
        }).Result;
    }
}
