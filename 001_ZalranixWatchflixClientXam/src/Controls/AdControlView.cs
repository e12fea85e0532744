/*
 * Empty Xamarin.Forms view type with no properties or behavior of its own.
 */
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam.Controls
{
  public class AdControlView : View
  {
    public AdControlView()
    {
    }
  }
}
