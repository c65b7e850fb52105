using System;
using System.Windows.Forms;

namespace AutoScreenCapture2
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Usage", 
        "CA1501:AvoidExcessiveInheritance",
        Scope = "type", 
        Target = "AutoScreenCapture2.FormMain",
        Justification = "Base class maintained by Visual Studio 2010")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Scope = "type", 
        Target = "AutoScreenCapture2.FormMain", 
        Justification = "Prevents multiple Message Box calls")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Scope = "type", 
        Target = "AutoScreenCapture2.FormMain")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Scope = "type", 
        Target = "AutoScreenCapture2.Settings")]
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for COM-based features such as the
        /// clipboard and common dialogs.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or Windows Forms throws.
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the main form closes; the raw arguments go unparsed to the form.
            Application.Run(new FormMain(args));
        }
    }
}
