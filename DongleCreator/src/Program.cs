/*
 * Starts the Windows Forms app with Form1 as the main window, and holds static flags plus a title
 * built from the assembly version.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace DongleCreator
{
    static class Program
    {
		public static bool	pIsUSB_HardwareExist = true;
		public static Assembly asm = Assembly.GetExecutingAssembly();
		/// <summary>
		/// Static initializers run in textual order, so asm must stay above ver, and ver above
		/// MainWindowTitle.
		/// </summary>
		public static Version ver = asm.GetName().Version;
		public static bool pDongleCreatorLicenseOK = false;

		public static string MainWindowTitle = "EasyDongleCreator\n"
				+ "Version" + ver.Major + "." + ver.Minor + "  Build(" + ver.Build + ")  Revision-"
				+ ver.Revision;
		
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
