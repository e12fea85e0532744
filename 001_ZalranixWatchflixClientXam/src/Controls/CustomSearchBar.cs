/*
 * Extends the Xamarin.Forms search bar with one bindable color property, stored through the
 * bindable-property system and defaulting to the accent color.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Zalranix.Watchflix.Client.Xam.Controls
{
  public class CustomSearchBar : SearchBar
  {
    public static BindableProperty SearchIconColorProperty = BindableProperty.Create(nameof(SearchIconColor), typeof(Color), typeof(CustomSearchBar), Color.Accent);
    public Color SearchIconColor
    {
      get => (Color)GetValue(SearchIconColorProperty);
      set => SetValue(SearchIconColorProperty, value);
    }
  }
}
