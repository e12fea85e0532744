// Example of the SavableObject library, run on the device stand-in's Forms platform: the saved
// properties go to properties.json in the folder named by WATCHFLIX_DATA_DIR.
// Run with save, then load, then clear, then load again.
using System;
using System.Collections.Generic;
using Plugin.SavableObject.Shared;
using Watchflix.Device;
using Xamarin.Forms;

var step = args.Length == 1 ? args[0] : null;
if (step != "save" && step != "load" && step != "clear")
{
    Console.WriteLine("usage: Plugin.SavableObject.Example save|load|clear");
    return 1;
}

Platform.Init(new UiThread());
new Application();

var profile = new Profile();
if (step == "save")
{
    profile.Name = "Ada";
    profile.Age = 36;
    profile.Genres = new List<string> { "Drama", "Comedy" };
    profile.Session = "not saved";
    profile.Save();
    Console.WriteLine("saved: " + profile);
    foreach (var entry in Application.Current.Properties)
        Console.WriteLine($"  {entry.Key} = {entry.Value} ({entry.Value?.GetType().Name})");
}
else
{
    if (step == "clear")
        profile.Clear();
    var loaded = new Profile();
    loaded.Load();
    Console.WriteLine((step == "clear" ? "cleared, then loaded: " : "loaded: ") + loaded);
}
return 0;

class Profile : SavableObject
{
    public string Name { get; set; }
    public int Age { get; set; }
    public List<string> Genres { get; set; }
    [IgnoreSave]
    public string Session { get; set; }

    public override string ToString() =>
        $"Name={Name ?? "(null)"}, Age={Age}, Genres=[{string.Join(", ", Genres ?? new List<string>())}], Session={Session ?? "(null)"}";
}
