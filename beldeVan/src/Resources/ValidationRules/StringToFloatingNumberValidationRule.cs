/*
 * Validation rule that passes only strings that double.TryParse accepts.
 */
using System.Windows.Controls;
using System.Globalization;

namespace beldeVan.Resources.ValidationRules
{
    public class StringToFloatingNumberValidationRule : ValidationRule
    {
        /// <summary>
        /// Validates convert to floating number.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value != null && value is string)
            {
                double result = 0;
                // TryParse uses the thread's current culture, not the cultureInfo argument. Empty
                // or whitespace text fails, and null or non-string values are rejected without
                // parsing.
                if (double.TryParse(value as string, out result))
                {
                    return ValidationResult.ValidResult;
                }
            }

            return new ValidationResult(false, "Cannot convert to real number.");
        }
    }
}
