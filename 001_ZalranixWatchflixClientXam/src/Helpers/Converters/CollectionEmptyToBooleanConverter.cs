using System;
using System.Globalization;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.Helpers.Converters
{
  public class CollectionEmptyToBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType,  object parameter, CultureInfo culture)
    {
      // Returns true when at least one element exists; an empty list gives false.
      if (value is System.Collections.IEnumerable collection)
      {
        var enumerator = collection.GetEnumerator();
        return enumerator.MoveNext();
      }

      // A value that is not a collection counts as true.
      return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }
  }
}
