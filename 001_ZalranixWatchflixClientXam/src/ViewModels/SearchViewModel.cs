/*
 * Watches view model that reads and writes its cached list only while search text is set.
 */
using Zalranix.Watchflix.Client.Xam.Views;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.ViewModels
{
  public class SearchViewModel : WatchesViewModel
  {
    public SearchViewModel()
    {
    }

    public override void Load()
    {
      // During base construction SearchText is still null, so the constructor's Load call does
      // nothing here.
      if (!string.IsNullOrEmpty(SearchText))
        base.Load();
    }

    public override void Save()
    {
      if (!string.IsNullOrEmpty(SearchText))
        base.Save();
    }
  }
}
