/*
 * Watch DTO extended with a UTC creation time and that time shown as a long local date.
 */
using System;
using Zalranix.Watchflix.Shared.Models.Dtos;

namespace Zalranix.Watchflix.Client.Xam.Models
{
  public class WatchHistory : WatchDto
  {
    public WatchHistory()
    {
      CreatedAt = DateTime.UtcNow;
    }

    public DateTime CreatedAt { get; set; }

    public string RelativeCreatedAt
    {
      get 
      {
        return CreatedAt.ToLocalTime().ToLongDateString();
      }
    }
  }
}
