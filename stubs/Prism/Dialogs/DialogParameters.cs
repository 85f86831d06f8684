// Stands in for Prism.Services.Dialogs (Prism.Wpf), which no registry here serves: written from the program's callers.
namespace Prism.Services.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public enum ButtonResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
    }

    public interface IDialogParameters
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    /// <summary>
    /// Named values handed to a dialog and back. A query such as "a=1&amp;b=x" gives string values,
    /// which GetValue converts to the type asked for.
    /// </summary>
    public class DialogParameters : IDialogParameters
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public DialogParameters()
        {
        }

        public DialogParameters(string query)
        {
            foreach (var pair in (query ?? string.Empty).TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(at < 0 ? pair : pair.Substring(0, at));
                _values[key] = at < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(at + 1));
            }
        }

        /// <summary>
        /// A key added twice throws here, as a Dictionary does, whereas Prism's parameters keep
        /// their entries in a list and accept a repeated key.
        /// </summary>
        public void Add(string key, object value) => _values.Add(key, value);

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public T GetValue<T>(string key)
        {
            if (!_values.TryGetValue(key, out var value) || value == null)
            {
                return default;
            }

            if (value is T typed)
            {
                return typed;
            }

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
            {
                return (T)Enum.Parse(target, value.ToString());
            }

            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }

    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }

        ButtonResult Result { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult(ButtonResult result)
            : this(result, new DialogParameters())
        {
        }

        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters;
        }

        public IDialogParameters Parameters { get; }

        public ButtonResult Result { get; }
    }
}
