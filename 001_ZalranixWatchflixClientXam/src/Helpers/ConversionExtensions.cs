/*
 * Converts a string to a nullable int, returning null when conversion throws.
 */
using System;

namespace Zalranix.Watchflix.Client.Xam.Helpers
{
  public static class ConversionExtensions
  {
    
    public static int? ToInt32(this string value)
    {
      try 
      {
        // A null string gives 0 here, not null.
        return Convert.ToInt32(value);
      }
      catch 
      {
        return null;
      }
    }
  }
}
