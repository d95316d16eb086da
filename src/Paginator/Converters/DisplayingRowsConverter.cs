/*
 * Builds the row-range text for a multi-binding of seven values: total rows, page count,
 * zero-based current page, page size, rows on the current page, a filter flag and a filter
 * expression. With more than one page it renders text such as "51 to 100 of 230", optionally
 * followed by the filter expression. Otherwise it shows just the current page's row count.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Melradex.Shared.SchematicsControls.Paginator.Converters
{
    public class DisplayingRowsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder builder = new StringBuilder("");
            // Values are read by position. A null array or a non-int fifth value yields null, and
            // an array shorter than seven makes an index throw.
            if (values != null && values[4] is int)
            {
                var rowCount = values[0] is int ? (int)values[0] : 0;
                var pageCount = values[1] is int ? (int)values[1] : 0;
                var currentPage = values[2] is int ? (int)values[2] : 0;
                var pageSize = values[3] is int ? (int)values[3] : 0;
                var pageRowCount = values[4] is int ? (int)values[4] : 0;
                var filterState = values[5] is bool && (bool)values[5];
                // A null expression becomes the word "Filtered", which the filtered branch below
                // treats as having no expression, so it shows only the page row count.
                var filterExpression = values[6] == null ? "Filtered" : values[6].ToString();

                if (pageCount > 1)
                {
                    if (filterState)
                    {
                        if (filterExpression == "Filtered")
                            builder.Append($"{values[4]} - {filterExpression} by Expression");
                        else
                            builder.Append($"{GetPageText(currentPage, pageSize, pageRowCount, rowCount)} - {filterExpression} by Expression");
                    }
                    else
                    {
                        builder.Append(GetPageText(currentPage, pageSize, pageRowCount, rowCount));
                    }
                }
                else
                {
                    builder.Append(values[4]);
                }

                // Returns the StringBuilder itself rather than a string.
                return builder;
            }
            return null;
        }

        /// <summary>
        /// With the zero-based page 1, size 50, 50 rows on the page and 230 in total, this gives
        /// 1*50+1 = 51 and 1*50+50 = 100, so "51 to 100 of 230".
        /// </summary>
        private StringBuilder GetPageText(int currentPage, int pageSize, int currentRows,  int rowCount)
        {
            //"1 to 50 of 100"
            StringBuilder builder = new StringBuilder("");
            builder.Append(currentPage * pageSize + 1);
            builder.Append(" to ");
            builder.Append(currentPage * pageSize + currentRows);
            builder.Append(" of ");
            builder.Append(rowCount);

            return builder;
        }

        /// <summary>
        /// One-way only: nothing is converted back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }


}
