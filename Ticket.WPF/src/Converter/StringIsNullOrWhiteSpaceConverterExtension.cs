using System;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Ticket.WPF.Converter
{
    /// <summary>
    /// Kurzform für <see cref="StringIsNullOrWhiteSpaceConverter"/>.
    /// </summary>
    public class StringIsNullOrWhiteSpaceConverterExtension : MarkupExtension
    {
        /// <summary>
        /// Gibt einen neuen Konverter zurück.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each use in markup creates a fresh converter instance rather than sharing one.
            return new StringIsNullOrWhiteSpaceConverter();
        }
    }
    /// <summary>
    /// Kurzform für <see cref="StringIsNotNullOrWhiteSpaceConverter"/>.
    /// </summary>
    public class StringIsNotNullOrWhiteSpaceConverterExtension : MarkupExtension
    {
        /// <summary>
        /// Gibt einen neuen Konverter zurück.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new StringIsNotNullOrWhiteSpaceConverter();
        }
    }
}
