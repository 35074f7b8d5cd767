using System.Globalization;
using UnityEngine;

/// <summary>
/// This file defines the NumberExtensions class, which contains number extensions
/// </summary>
namespace DorreMex.Framework.Extensions
{
    public static class NumberExtensions
    {
        /// <summary>
        /// The currency symbol position options available for string conversion
        /// </summary>
        public enum CurrencySymbolPosition
        {
            /// <summary>
            /// The symbol is placed before the value with no space
            /// </summary>
            NoSpaceBefore,

            /// <summary>
            /// The symbol is placed after the value with no space
            /// </summary>
            NoSpaceAfter,

            /// <summary>
            /// The symbol is placed before the value with a space
            /// </summary>
            SpaceBefore,

            /// <summary>
            /// The symbol is placed after the value with a space
            /// </summary>
            SpaceAfter
        }


        #region Double extensions

        /// <summary>
        /// Re-maps a number from one range to another. That is, a value of fromLow
        /// would be translated to toLow, a value of fromHigh to toHigh, 
        /// and values in-between to values in-between, etc.
        /// </summary>
        /// <param name="value">The input value to be converted</param>
        /// <param name="from1">The lower bound of the value’s input range</param>
        /// <param name="to1">The upper bound of the value’s input range</param>
        /// <param name="from2">The lower bound of the value’s output range</param>
        /// <param name="to2">The upper bound of the value’s output range</param>
        /// <returns>The lerped value in the output range</returns>
        public static float Remap(this float value, float from1, float to1, float from2, float to2)
        {
            // Inputs outside the source range are clamped first, so the result never goes past
            // from2..to2. Expects from1 < to1.
            value = Mathf.Clamp (value, from1, to1);
            // Example: Remap(5, 0, 10, 100, 200) = 0.5 * 100 + 100 = 150. An input of 15 clamps to
            // 10 and gives 200.
            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }

        /// <summary>
        /// Re-maps a number from one range to another. That is, a value of fromLow
        /// would be translated to toLow, a value of fromHigh to toHigh, 
        /// and values in-between to values in-between, etc.
        /// </summary>
        /// <param name="value">The input value to be converted</param>
        /// <param name="from1">The lower bound of the value’s input range</param>
        /// <param name="to1">The upper bound of the value’s input range</param>
        /// <param name="from2">The lower bound of the value’s output range</param>
        /// <param name="to2">The upper bound of the value’s output range</param>
        /// <returns>The lerped value in the output range</returns>
        public static int Remap(this int value, int from1, int to1, int from2, int to2)
        {
            float value2 = Mathf.Clamp (value, from1, to1);
            // The float result is truncated toward zero: Remap(1, 0, 3, 0, 10) gives 3.33, which
            // is returned as 3.
            return (int) Remap(value2, from1, to1, from2, to2);
        }

        /// <summary>
        /// Converts a float to a properly formatted monetary amount based on predefined locale settings
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="currencySymbol">The currency symbol (ex. $)</param>
        /// <param name="decimalCount">The number of decimals to show</param>
        /// <param name="currencySymbolPosition">The currency symbol position relative to the value</param>
        public static string ToMoneyString (this float value, string currencySymbol = "$", int decimalCount = 0, CurrencySymbolPosition currencySymbolPosition = CurrencySymbolPosition.NoSpaceBefore)
        {
            // The culture's format info may be read-only and is shared, so a clone is edited.
            // Separators and the negative pattern still come from the current culture.
            NumberFormatInfo numberFormatInfo = (NumberFormatInfo) CultureInfo.CurrentCulture.NumberFormat.Clone();
            numberFormatInfo.CurrencySymbol = currencySymbol;
            // The enum order matches the .NET positive patterns 0 to 3 ($n, n$, $ n, n $).
            // Negative values follow CurrencyNegativePattern, which is not set here.
            numberFormatInfo.CurrencyPositivePattern = (int) currencySymbolPosition;
            // With decimalCount 2 this becomes "{0:C2}", which formats 1234.5 as "$1,234.50" under
            // a culture that groups with commas.
            return string.Format(numberFormatInfo, "{0:C" + decimalCount + "}", value);
        }

        /// <summary>
        /// Converts a int to a properly formatted monetary amount based on predefined locale settings
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="currencySymbol">The currency symbol (ex. $)</param>
        /// <param name="decimalCount">The number of decimals to show</param>
        /// <param name="currencySymbolPosition">The currency symbol position relative to the value</param>
        public static string ToMoneyString (this int value, string currencySymbol = "$", int decimalCount = 0, CurrencySymbolPosition currencySymbolPosition = CurrencySymbolPosition.NoSpaceBefore)
        {
            // Goes through float, which holds integers exactly only up to 16,777,216. Larger
            // values may round.
            return ((float) value).ToMoneyString(currencySymbol, decimalCount, currencySymbolPosition);
        }

        #endregion
    }
}
