// Stand-in for ControlzEx's theming (namespace ControlzEx.Theming), through which the main window
// switches the ribbon's colour theme. The stand-in's ribbon draws with the system colours, so a
// theme here is only its name.
using System.Windows;

namespace ControlzEx.Theming
{
    public class Theme
    {
        public Theme(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Base colour and colour scheme, e.g. "Light.Blue".
        /// </summary>
        public string Name { get; }
    }

    public class ThemeManager
    {
        public static ThemeManager Current { get; } = new ThemeManager();

        public Theme GetTheme(string name)
        {
            return string.IsNullOrWhiteSpace(name) ? null : new Theme(name);
        }

        /// <summary>
        /// Returns the theme now in force; there are no colours to swap.
        /// </summary>
        public Theme ChangeTheme(Application app, Theme theme)
        {
            return theme;
        }
    }
}
