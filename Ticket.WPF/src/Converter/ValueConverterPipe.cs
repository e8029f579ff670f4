/*
 * Chains value converters so one binding can apply several in sequence. ValueConverterPipe runs
 * its list front to back on Convert and back to front on ConvertBack. MultiValueConverterPipe
 * first combines the bound values with its Base multi-converter and then runs the same kind of
 * chain. The two markup extensions build these pipes from XAML, taking up to five converters from
 * properties A to E.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ticket.WPF.Converter
{
    public class ValueConverterPipe : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each stage receives the previous stage's output with the same targetType and
            // parameter; for a pipe [X, Y] the result is Y(X(value)), and an empty pipe returns
            // value unchanged.
            return this.Aggregate(value, (current, converter) => converter.Convert(current, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Undoes the chain in reverse, so [X, Y] gives X.ConvertBack(Y.ConvertBack(value)).
            return ReverseMe().Aggregate(value, (current, converter) => converter.ConvertBack(current, targetType, parameter, culture));
        }

        private IEnumerable<IValueConverter> ReverseMe()
        {
            for (int i = this.Count - 1; i >= 0; i--)
                yield return this[i];
        }
    }

    public class MultiValueConverterPipe : List<IValueConverter>, IMultiValueConverter
    {
        /// <summary>
        /// Multi-converter that combines the bound values first; it must be set before Convert or
        /// ConvertBack is called.
        /// </summary>
        public IMultiValueConverter Base { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object init = Base.Convert(values, targetType, parameter, culture);
            return this.Aggregate(init, (current, converter) => converter.Convert(current, targetType, parameter, culture));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Every reverse stage gets only the first of targetTypes as its target type; the
            // chain's result then goes to Base to split back into values.
            object init = ReverseMe().Aggregate(value, (current, converter) => converter.ConvertBack(current, targetTypes[0], parameter, culture));
            return Base.ConvertBack(init, targetTypes, parameter, culture);
        }

        private IEnumerable<IValueConverter> ReverseMe()
        {
            for (int i = this.Count - 1; i >= 0; i--)
                yield return this[i];
        }
    }

    public class ValueConverterPipeExtension : MarkupExtension
    {
        public IValueConverter A { get; set; }
        public IValueConverter B { get; set; }
        public IValueConverter C { get; set; }
        public IValueConverter D { get; set; }
        public IValueConverter E { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            ValueConverterPipe list = new ValueConverterPipe();
            // Null properties are skipped, and the order A to E becomes the pipe order, so setting
            // only A and C yields a two-stage pipe.
            list.AddRange(YieldFields());
            return list;
        }

        private IEnumerable<IValueConverter> YieldFields()
        {
            if (A != null)
                yield return A;
            if (B != null)
                yield return B;
            if (C != null)
                yield return C;
            if (D != null)
                yield return D;
            if (E != null)
                yield return E;
        }
    }

    public class MultiValueConverterPipeExtension : MarkupExtension
    {
        public IMultiValueConverter Multi { get; set; }
        public IValueConverter A { get; set; }
        public IValueConverter B { get; set; }
        public IValueConverter C { get; set; }
        public IValueConverter D { get; set; }
        public IValueConverter E { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            MultiValueConverterPipe list = new MultiValueConverterPipe();
            list.AddRange(YieldFields());
            // Multi is copied into Base as given; it is not checked for null here.
            list.Base = Multi;
            return list;
        }

        private IEnumerable<IValueConverter> YieldFields()
        {
            if (A != null)
                yield return A;
            if (B != null)
                yield return B;
            if (C != null)
                yield return C;
            if (D != null)
                yield return D;
            if (E != null)
                yield return E;
        }
    }
}
