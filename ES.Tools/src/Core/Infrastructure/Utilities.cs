using System.ComponentModel;
using System.Windows;

namespace ES.Tools.Core.Infrastructure
{
    public static class Utilities
    {
        /// <summary>
        /// True while a XAML designer, not the program, runs the code.
        /// </summary>
        public static bool IsDesignTime => DesignerProperties.GetIsInDesignMode(new DependencyObject());
    }
}
