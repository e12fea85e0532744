/*
 * Holds the selectable playback sources for a watch and the current choice, both raising change
 * notifications. WatchSource pairs a value with display text. A plain string converts implicitly
 * into one labeled "Source", and ToString returns the display text.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  [QueryProperty("Content", "Content")]
  public class WatchViewModel : BaseViewModel
  {
    private WatchSource selectedSource;
    private IList<WatchSource> sources;

    public struct WatchSource
    {
      public WatchSource(string value, string display)
      {
        Value = value;
        Display = display;
      }

      public string Value { get; set; }
      public string Display { get; set; }

      public static implicit operator WatchSource(string src) => new WatchSource(src, "Source");

      public override string ToString()
      {
        return Display;
      }
    }

    public WatchViewModel()
    { }

    public IList<WatchSource> Sources
    {
      get => sources;
      set => SetProperty(ref sources, value);
    }

    public WatchSource SelectedSource
    {
      get => selectedSource;
      // Struct equality compares Value and Display, so assigning an equal source raises nothing.
      set => SetProperty(ref selectedSource, value);
    }
  }
}
