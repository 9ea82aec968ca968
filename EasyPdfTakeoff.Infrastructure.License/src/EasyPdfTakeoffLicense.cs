namespace EasyPdfTakeoff.Infrastructure.License
{
    using System.IO;

    /// <summary>
    /// Класс проверки лицензии.
    /// </summary>
    public static class EasyPdfTakeoffLicense
    {
        /// <summary>
        /// Лицензионный ключ.
        /// </summary>
        private static string softwareKey = "<software-key>";

        /// <summary>
        /// Текст из файла.
        /// </summary>
        private static string enteredSoftwareKey = File.ReadAllText("EasyPdfTakeoff.licx");

        /// <summary>
        /// Проверяет введенную лицензию.
        /// </summary>
        /// <param name="enteredSoftwareKey">Лицензионный ключ.</param>
        /// <returns>True, если лицензия введена корректно, иначе False.</returns>
        public static bool SoftwareKeyIsCorrect(string enteredSoftwareKey)
        {
            // The parameter hides the file-read field; the comparison is ordinal and
            // case-sensitive, and null throws.
            return enteredSoftwareKey.Equals(softwareKey);
        }

        /// <summary>
        /// Проверяет введенную лицензию.
        /// </summary>
        /// <returns>True, если лицензия введена корректно, иначе False.</returns>
        public static bool SoftwareKeyIsCorrect()
        {
            // Compares the file text read once on first use of the class; a missing file throws
            // TypeInitializationException, and a trailing newline fails the match.
            return enteredSoftwareKey.Equals(softwareKey);
        }
    }
}
