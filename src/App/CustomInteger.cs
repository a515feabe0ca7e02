using System;
using System.Globalization;

namespace UnityGame.App
{
    /// <summary>
    /// A big whole number (scores, coins, damage) held as a double and floored on every
    /// construction and operation. Serialized by XmlSerializer through Value.
    /// ToUnit(isShort, isComma): isShort gives three significant digits ("1.23M", for lists of
    /// approximate values), otherwise up to four whole digits before the unit ("1234K");
    /// isComma groups those digits ("1,234K"). ToUnit() is ToUnit(false, true).
    /// </summary>
    public class CustomInteger
    {
        const int RankDigits = 10000000;    // 10^7: ranks below this are exact scores

        double _Value;

        public double Value
        {
            get { return _Value; }
            set { _Value = Math.Floor(value); }
        }

        public CustomInteger() { }

        public CustomInteger(double value)
        {
            Value = value;
        }

        #region Operator
        public static CustomInteger operator +(CustomInteger a, CustomInteger b) => new CustomInteger(a.Value + b.Value);
        public static CustomInteger operator -(CustomInteger a, CustomInteger b) => new CustomInteger(a.Value - b.Value);
        public static CustomInteger operator -(CustomInteger a) => new CustomInteger(-a.Value);
        public static CustomInteger operator *(CustomInteger a, float b) => new CustomInteger(a.Value * b);
        #endregion

        #region Format
        public string ToUnit() => ToUnit(false, true);

        public string ToUnit(bool isShort, bool isComma)
        {
            var abs = Math.Abs(_Value);
            var sign = _Value < 0 ? "-" : "";
            var format = isComma ? "#,0" : "0";
            if (abs < (isShort ? 1000 : 10000))
            {
                return sign + abs.ToString(format, CultureInfo.InvariantCulture);
            }

            var e = Exponent(abs);
            // Thousands groups taken off: short keeps 1 to 3 whole digits, long 2 to 4.
            var group = isShort ? e / 3 : (e - 1) / 3;
            var mantissa = abs / Math.Pow(10, group * 3);
            var decimals = isShort ? 2 - (e - group * 3) : 0;
            var scale = Math.Pow(10, decimals);
            // The small epsilon keeps 1.23 from flooring to 1.22 through rounding error.
            mantissa = Math.Floor(mantissa * scale + 1e-6) / scale;
            if (decimals > 0) format += "." + new string('0', decimals);
            return sign + mantissa.ToString(format, CultureInfo.InvariantCulture) + Unit(group);
        }

        /// <summary>K, M, B, T, then aa, ab ... az, ba ...</summary>
        static string Unit(int group)
        {
            if (group <= 4) return "KMBT".Substring(group - 1, 1);
            var n = group - 5;
            return string.Format("{0}{1}", (char)('a' + n / 26), (char)('a' + n % 26));
        }

        /// <summary>The power of ten of the leading digit of a positive value.</summary>
        static int Exponent(double abs)
        {
            var e = (int)Math.Floor(Math.Log10(abs));
            if (Math.Pow(10, e) > abs) e--;
            else if (Math.Pow(10, e + 1) <= abs) e++;
            return e;
        }
        #endregion

        #region Rank
        /// <summary>
        /// The int the ranking server orders by: exact under 10^7, above it the exponent times
        /// 10^7 plus the first seven digits (order kept, capped at int.MaxValue).
        /// </summary>
        public int ToRank()
        {
            if (_Value < RankDigits) return (int)_Value;
            var e = Exponent(_Value);
            var digits = Math.Min(Math.Floor(_Value / Math.Pow(10, e - 6)), RankDigits - 1);
            return (int)Math.Min((double)e * RankDigits + digits, int.MaxValue);
        }

        /// <summary>The inverse of ToRank, approximate (seven digits) above 10^7.</summary>
        public static CustomInteger FromRank(int rank)
        {
            if (rank < RankDigits) return new CustomInteger(rank);
            var e = rank / RankDigits;
            return new CustomInteger((rank % RankDigits) * Math.Pow(10, e - 6));
        }
        #endregion
    }
}
