/*
 * Checks how SavableObject writes an object's properties into Application.Current.Properties and
 * reads them back. Each test builds a fresh Application on the console platform with its own data
 * folder, so Properties start empty. Keys join the type and property name with an underscore and
 * pass them through an optional key rule; the static Save without a rule uses the bare property
 * name.
 */
using Plugin.SavableObject.Shared;
using Watchflix.Device;
using Xamarin.Forms;

namespace Watchflix.Tests;

[Collection("Forms")]
public class SavableObjectTests
{
    public class Item : SavableObject
    {
        public string? Name { get; set; }
        public int Count { get; set; }
        public DayOfWeek Day { get; set; }
        public List<string>? Tags { get; set; }
        /// <summary>
        /// IgnoreSave keeps this property out of the store, and it stays null after Load.
        /// </summary>
        [IgnoreSave] public string? Secret { get; set; }
        /// <summary>
        /// A Command property is not stored either, as the test checks, though it carries no
        /// attribute.
        /// </summary>
        public Command? Run { get; set; }
    }

    public class Plain { public string? Name { get; set; } }
    public class Derived : Plain { }

    static IDictionary<string, object> Stored => Application.Current.Properties;

    public SavableObjectTests()
    {
        Environment.SetEnvironmentVariable("WATCHFLIX_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        Platform.Init(new UiThread());
        new Application();
    }

    [Fact]
    public void SaveSkipsIgnoredStoresPrimitivesAsIsOthersAsJsonAndLoadReadsThemBack()
    {
        new Item { Name = "a", Count = 3, Day = DayOfWeek.Friday, Tags = ["x", "y"], Secret = "s", Run = new Command(() => { }) }.Save();

        Assert.Equal("a", Stored["Item_Name"]);
        // Strings and ints are kept as they are, the enum as its number in text (Friday is "5"),
        // and the list as JSON.
        Assert.Equal(3, Stored["Item_Count"]);
        Assert.Equal("5", Stored["Item_Day"]);
        Assert.Equal("[\"x\",\"y\"]", Stored["Item_Tags"]);
        Assert.False(Stored.ContainsKey("Item_Secret"));
        Assert.False(Stored.ContainsKey("Item_Run"));
        var loaded = new Item();
        loaded.Load();
        Assert.Equal(("a", 3, DayOfWeek.Friday, (string?)null), (loaded.Name, loaded.Count, loaded.Day, loaded.Secret));
        Assert.Equal(["x", "y"], loaded.Tags!);
    }

    [Fact]
    public void StaticSaveKeysAreTypeAndPropertyThroughTheRuleElseThePropertyName()
    {
        SavableObject.Save(new Plain { Name = "n" }, key => "app." + key);
        SavableObject.Save(new Plain { Name = "m" });

        Assert.Equal("n", Stored["app.Plain_Name"]);
        Assert.Equal("m", Stored["Name"]);
    }

    [Fact]
    public void ClearAsBaseRemovesWhatSaveWroteForTheDerivedType()
    {
        // Saved through a Plain-typed variable, the key still uses the runtime type, Derived.
        // Clear<Plain> with the same value removes that key, leaving the store empty.
        Plain value = new Derived { Name = "d" };
        SavableObject.Save(value, key => key);
        Assert.True(Stored.ContainsKey("Derived_Name"));

        SavableObject.Clear<Plain>(value, key => key);
        Assert.Empty(Stored);
    }
}
