/*
 * Copies an object's properties, found by reflection, into the Xamarin.Forms
 * Application.Current.Properties dictionary and reads them back, either through static methods
 * that take any object or through instance methods on a derived class. Each property becomes one
 * entry: primitives and strings are stored as they are, and other values as JSON text written and
 * parsed by Json.NET. Keys come from a naming function applied to "TypeName_PropertyName", so
 * Save, Load and Clear must use the same rule and the same runtime type to find each other's
 * entries. Failures are caught per property, so one bad property does not stop the rest.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Plugin.SavableObject.Shared
{
    public class SavableObject : ISavableObject
    {
        /// <summary>
        /// With no naming rule the key is the bare property name, so two types with a property of
        /// the same name share one entry; with a rule, a Settings instance with property Volume
        /// passes "Settings_Volume" to it.
        /// </summary>
        public static void Save(object value, Func<string, string> namingRule = null)
        {
            var properties = value.GetType().GetRuntimeProperties();
            foreach (var property in properties)
            {
                try
                {
                    // Properties marked IgnoreSave are skipped before any key is computed or value
                    // read.
                    if (property.GetCustomAttributes(typeof(IgnoreSave), false).Any())
                    {
                        continue;
                    }
                    var propName = namingRule == null ? property.Name : namingRule(value.GetType().Name + "_" + property.Name);
                    // The choice depends on the current value: an int holding 5 is stored raw,
                    // while a null object or a DateTime goes through JSON. A property without a
                    // getter throws at GetValue here, and the catch skips it.
                    if (!IsDirectlyStorageSupported(property.GetValue(value), property.PropertyType))
                    {
                        // An existing entry is overwritten through the indexer; a missing one is
                        // created with Add.
                        if (Application.Current.Properties.ContainsKey(propName) && property.CanRead)
                        {
                            Application.Current.Properties[propName] = JsonConvert.SerializeObject(property.GetValue(value));
                        }
                        else
                        {
                            Application.Current.Properties.Add(propName, JsonConvert.SerializeObject(property.GetValue(value)));
                        }
                    }
                    else
                    {
                        if (Application.Current.Properties.ContainsKey(propName) && property.CanRead)
                        {
                            Application.Current.Properties[propName] = property.GetValue(value);
                        }
                        else
                        {
                            Application.Current.Properties.Add(propName, property.GetValue(value));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // The returned task is not awaited, so Save returns once the in-memory dictionary is
            // updated, possibly before the store is written.
            Application.Current.SavePropertiesAsync();
        }
        /// <summary>
        /// Fills the given instance, or a new T when it is null, and returns it; properties with no
        /// stored key keep their current values. For a value type T the argument is never null, so
        /// it is used as passed.
        /// </summary>
        public static T Load<T>(T result = default(T), Func<string, string> namingRule = null) where T : new()
        {
            if (result == null)
            {
                result = new T();
            }
            var properties = result.GetType().GetRuntimeProperties();
            foreach (var property in properties)
            {
                if (!property.GetCustomAttributes(typeof(IgnoreSave), false).Any())
                {

                    try
                    {
                        var propName = namingRule == null ? property.Name : namingRule(result?.GetType().Name + "_" + property.Name);
                        // The raw-or-JSON test looks at the target's current value, not the stored
                        // entry, so a non-string property that is null now is read back by parsing
                        // the stored value's ToString() as JSON of the property's type.
                        if (!IsDirectlyStorageSupported(property.GetValue(result), property.PropertyType))
                        {
                            if (Application.Current.Properties.ContainsKey(propName) && property.CanWrite)
                            {
                                // A parse error or type mismatch throws inside DeserializeObject
                                // or SetValue, is caught, and leaves that property unchanged.
                                property.SetValue(result, JsonConvert.DeserializeObject(Application.Current.Properties[propName].ToString(), property.PropertyType));
                            }
                        }
                        else
                        {
                            if (Application.Current.Properties.ContainsKey(propName) && property.CanWrite)
                            {
                                property.SetValue(result, Application.Current.Properties[propName]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Like Save and Load, the key uses the runtime type name, so a derived instance passed as a
        /// base T removes the entries Save wrote for it.
        /// </summary>
        public static void Clear<T>(T value, Func<string, string> namingRule) where T : new()
        {
            if (value == null)
            {
                value = new T();
            }
            var properties = value.GetType().GetRuntimeProperties();
            foreach (var property in properties)
            {
                try
                {
                    var propName = namingRule == null ? property.Name : namingRule(value.GetType().Name + "_" + property.Name);
                    if (property.GetCustomAttributes(typeof(IgnoreSave), false).Any())
                    {
                        continue;
                    }
                    // Only keys that currently exist are removed, so clearing twice or clearing
                    // data never saved changes nothing.
                    if (Application.Current.Properties.ContainsKey(propName) && property.CanRead)
                    {
                        Application.Current.Properties.Remove(propName);
                    }
                }
                catch (Exception)
                {
                }
            }

            // Asks the store to persist the removals, again without awaiting the task.
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Instance methods always pass "TypeName_PropertyName" through this function. The default
        /// returns it unchanged, so a Settings property Volume uses the key "Settings_Volume".
        /// Derived classes in this assembly can assign another function, which must be in place
        /// before any Save or Load, including the automatic load in the constructor.
        /// </summary>
        private protected Func<string, string> namingRule = (name) => { return name; };
        /// <summary>
        /// Each instance gets its own settings object. The constructor below runs before a derived
        /// constructor, so a derived class that wants the automatic load overrides this property
        /// with its own initializer, which is set before the check.
        /// </summary>
        public virtual GlobalSetting GlobalSetting { get; set; } = new GlobalSetting
        {
            LoadAutomaticly = false,
            IgnoredTypes = new List<Type>
            {
                typeof(Command),
                typeof(System.Windows.Input.ICommand)
            }
        };
        /// <summary>
        /// The automatic load runs inside the base constructor, so a derived constructor body that
        /// assigns properties afterward overwrites the loaded values.
        /// </summary>
        public SavableObject()
        {
            if (GlobalSetting.LoadAutomaticly)
                Load();
        }
        /// <summary>
        /// Unlike the static Save, this also skips properties whose declared type is listed in
        /// GlobalSetting.IgnoredTypes. Contains compares exact types, so a property declared as a
        /// subtype of a listed type is not skipped by that check.
        /// </summary>
        public virtual void Save()
        {
            var properties = GetType().GetRuntimeProperties();
            foreach (var property in properties)
            {
                try
                {
                    if (property.GetCustomAttributes(typeof(IgnoreSave), false).Any()
                        || GlobalSetting.IgnoredTypes.Contains(property.PropertyType))
                    {
                        continue;
                    }
                    var propName = namingRule(GetType().Name + "_" + property.Name);
                    if (!IsDirectlyStorageSupported(property.GetValue(this), property.PropertyType))
                    {
                        if (Application.Current.Properties.ContainsKey(propName) && property.CanRead)
                        {
                            Application.Current.Properties[propName] = JsonConvert.SerializeObject(property.GetValue(this));
                        }
                        else
                        {
                            Application.Current.Properties.Add(propName, JsonConvert.SerializeObject(property.GetValue(this)));
                        }
                    }
                    else
                    {
                        if (Application.Current.Properties.ContainsKey(propName) && property.CanRead)
                        {
                            Application.Current.Properties[propName] = property.GetValue(this);
                        }
                        else
                        {
                            Application.Current.Properties.Add(propName, property.GetValue(this));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            Application.Current.SavePropertiesAsync();
        }
        /// <summary>
        /// Only IgnoreSave is consulted here, not IgnoredTypes; properties with no stored entry
        /// keep their current values.
        /// </summary>
        public virtual void Load()
        {
            var properties = GetType().GetRuntimeProperties();
            foreach (var property in properties)
            {
                if (!property.GetCustomAttributes(typeof(IgnoreSave), false).Any())
                {
                    try
                    {
                        var propName = namingRule(GetType().Name + "_" + property.Name);
                        if (!IsDirectlyStorageSupported(property.GetValue(this), property.PropertyType))
                        {
                            if (Application.Current.Properties.ContainsKey(propName) && property.CanWrite)
                            {
                                property.SetValue(this, JsonConvert.DeserializeObject(Application.Current.Properties[propName].ToString(), property.PropertyType));
                            }
                        }
                        else
                        {
                            if (Application.Current.Properties.ContainsKey(propName) && property.CanWrite)
                            {
                                property.SetValue(this, Application.Current.Properties[propName]);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Removes this object's entries using the same keys Save builds, then asks the store to
        /// persist without awaiting.
        /// </summary>
        public virtual void Clear()
        {
            var properties = GetType().GetRuntimeProperties();
            foreach (var property in properties)
            {
                try
                {
                    if (property.GetCustomAttributes(typeof(IgnoreSave), false).Any())
                    {
                        continue;
                    }
                    var propName = namingRule(GetType().Name + "_" + property.Name);
                    if (Application.Current.Properties.ContainsKey(propName) && property.CanRead)
                    {
                        Application.Current.Properties.Remove(propName);

                    }
                }
                catch (Exception)
                {
                }
            }

            Application.Current.SavePropertiesAsync();
        }
        /// <summary>
        /// Primitive values and strings are kept as raw objects, as the platform's property store
        /// only persists those; everything else, enums, structs and null included unless the type
        /// is string, is stored as JSON text.
        /// </summary>
        private static bool IsDirectlyStorageSupported(object value, Type type = null)
        {
            // && binds tighter than ||, so a string-typed property counts as supported whatever
            // its value.
            return value != null && value.GetType().IsPrimitive || type == typeof(string);
        }
        /// <summary>
        /// Marks a property that every Save, Load and Clear method, static and instance, skips.
        /// Because it is nested, code outside this class writes it as SavableObject.IgnoreSave.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property,
                    AllowMultiple = false)]
        public class IgnoreSave : Attribute
        {
        }
    }

    /// <summary>
    /// Lets callers save, load and clear an instance without knowing its concrete type;
    /// SavableObject implements it with its virtual instance methods.
    /// </summary>
    public interface ISavableObject
    {
        void Clear();
        void Load();
        void Save();
    }
}
