using System;

namespace LORVAREL.Core.Materials
{
    /// <summary>
    /// German display texts for QuoteStatus values.
    /// </summary>
    public static class QuoteStatusHelper
    {
        /// <summary>
        /// according to QuoteStatus enum values
        /// </summary>
        public const int QUOTE_STATUS_ELEMENT_COUNT = 6;

        /// <summary>
        /// To String method that returns a string in German
        /// </summary>
        /// <returns></returns>
        public static string ToDisplayString(this QuoteStatus Value)
        {
            // Values without a case here show as an empty string.
            switch (Value)
            {
                case QuoteStatus.Pending: return "Ausstehend";
                case QuoteStatus.Send: return "Ausstehend (versandt)";
                case QuoteStatus.Accepted: return "Angenommen";
                case QuoteStatus.Accepted_Execution: return "Angenommen (in Ausführung)";
                case QuoteStatus.Accepted_Done: return "Angenommen (erledigt)";
                case QuoteStatus.Declined: return "Abgelehnt";
                default: return "";
            }
        }
    }
}
