/*
 * Validation rule that accepts only a boxed double inside the inclusive range Min to Max.
 */
using System.Windows.Controls;
using System.Globalization;

namespace beldeVan.Resources.ValidationRules
{
    public class MinMaxValidationRule : ValidationRule
    {
        /// <summary>
        /// Gets or sets
        /// </summary>
        public double Min { get; set; }

        public double Max { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value != null && value is double)
            {
                double number = (double)value;
                if (number >= Min && number <= Max)
                {
                    return ValidationResult.ValidResult;
                }
            }

            // Non-double values, including null or a boxed int, also end here. With Min 0 and Max
            // 10, 10.0 passes and 10.5 fails.
            return new ValidationResult(false, $"Please enter a value in the range ({Min} - {Max}");
        }
    }
}
