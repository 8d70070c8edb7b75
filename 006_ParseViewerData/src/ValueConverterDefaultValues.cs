/*
 * Holds fixed placeholder texts that the converters return for values that are not defined or not
 * valid.
 */
namespace ParseViewerData
{
    public static class ValueConverterDefaultValues
    {
        public static string InvalidText { get { return "Invalid"; } }
        public static string NotAvailableText { get { return "N/A"; } }
        public static string OutOfRangeText { get { return ""; } }
        public static string UnknownText { get { return "Unknown"; } }
    }
}
