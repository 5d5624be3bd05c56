/*
 * Turns dates and Celsius temperatures into display strings, reading the date format and
 * temperature unit from the shared system settings on each call; the two-argument temperature
 * overloads default to one decimal.
 */
using System;

namespace Common
{
    public static class Formatter
    {
        public static string DateTime(DateTime dateTime)
        {
            // DateTime.MinValue marks an unset date and is shown as NOT VALID instead of being
            // formatted.
            if (dateTime.Equals(System.DateTime.MinValue)) return "NOT VALID";
            return dateTime.ToString(SystemSettings.DateTimeFormat);
        }

        public static string AbsTemperature(double celsius, bool includeUnit)
        {
            return AbsTemperature(celsius, includeUnit, false);
        }

        public static string AbsTemperature(double celsius, bool includeUnit, bool twoDecimals)
        {
            // The format "0.0" rounds 21.46 to "21.5", while "0.00" gives "21.46", both using the
            // current culture's decimal separator.
            string str = twoDecimals ? "0.00" : "0.0";

            if (SystemSettings.TemperatureUnit == SystemSettings.TemperatureUnits.Celsius)
            {
                if (includeUnit)
                    return string.Format("{0} {1}", celsius.ToString(str), "\u00B0" + "C");
                else
                    return string.Format("{0}", celsius.ToString(str));
            }
            else  // Fahrenheit.
            {
                // Absolute conversion adds the 32 offset: 20 °C gives 20*9/5+32 = 68, shown as
                // "68.0 °F" with the unit.
                double fahrenheit = celsius*9/5 + 32 /* Per definition. */;
                if (includeUnit)
                    return string.Format("{0} {1}", fahrenheit.ToString(str), "\u00B0" + "F");
                else
                    return string.Format("{0}", fahrenheit.ToString(str));
            }
        }

        public static string RelativeTemperature(double celsius, bool includeUnit)
        {
            return RelativeTemperature(celsius, includeUnit, false);
        }

        public static string RelativeTemperature(double celsius, bool includeUnit, bool twoDecimals)
        {
            string str = twoDecimals ? "0.00" : "0.0";

            if (SystemSettings.TemperatureUnit == SystemSettings.TemperatureUnits.Celsius)
            {
                if (includeUnit)
                    return string.Format("{0} {1}", celsius.ToString(str), "\u00B0" + "C");
                else
                    return string.Format("{0}", celsius.ToString(str));
            }
            else  // Fahrenheit.
            {
                // A temperature difference only scales, without the offset: a 10 °C rise gives
                // 10*9/5 = 18, shown as "18.0 °F".
                double fahrenheit = celsius*9/5 /* Per definition. */;
                if (includeUnit)
                    return string.Format("{0} {1}", fahrenheit.ToString(str), "\u00B0" + "F");
                else
                    return string.Format("{0}", fahrenheit.ToString(str));
            }
        }
    }
}
