/*
 * Declares a view that draws nothing itself. Its two bindable properties hold an image source,
 * which is null until set, and a tint colour that starts at Color.Default, and bindings or styles
 * can set both.
 */
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.Controls
{
  /// <summary>
  /// Icon that platform renderers draw from Source, tinted with FillColor.
  /// </summary>
  public class IconView : View
  {
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(IconView));
    public static readonly BindableProperty FillColorProperty = BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(IconView), Color.Default);

    public ImageSource Source
    {
      get => (ImageSource)GetValue(SourceProperty);
      set => SetValue(SourceProperty, value);
    }

    public Color FillColor
    {
      get => (Color)GetValue(FillColorProperty);
      set => SetValue(FillColorProperty, value);
    }
  }
}
