/*
 * Contract for entering and leaving full-screen layout.
 */
namespace Zalranix.Watchflix.Client.Xam.Services
{
  public interface ILayoutService
  {
    void SetFullScreen();
    void ClearFullScreen();
  }
}
