/*
 * Binding converter that negates a numeric value. It returns a double, or a Thickness with the
 * negated value on the side named by the parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace PullDwonReflesh 
{
    public class NegativeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(double))
            {
                return -System.Convert.ToDouble(value);
            }
            else if (targetType == typeof(Thickness))
            {
                double d = -System.Convert.ToDouble(value);
                // Example: value 40 with parameter "Top" gives Thickness(0,-40,0,0). A missing or
                // unknown parameter gives a uniform Thickness(-40). Any other target type returns
                // the value unchanged.
                switch (parameter as string)
                {
                    case "Left":
                        return new Thickness(d, 0, 0, 0);
                    case "Top":
                        return new Thickness(0, d, 0, 0);
                    case "Right":
                        return new Thickness(0, 0, d, 0);
                    case "Bottom":
                        return new Thickness(0, 0, 0, d);
                }
                return new Thickness(d);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Supports one-way bindings only, because converting back throws.
            throw new NotImplementedException();
        }
    }
}
