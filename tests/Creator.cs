using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DongleCreator;
using DongleCreatorSub;
using DongleVerifier;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the creator's real window, shown under X, while a timer closes each message box.
    /// </summary>
    internal static class Creator
    {
        public const String Notice = "このUSBドングルは";
        // The sticks and key files that the running test made.
        public static List<String> Made = new List<String>();

        // Temp folders that stand for sticks with these device IDs, named in WMI_USB_DRIVES.
        public static String[] Sticks(params String[] DeviceIDs)
        {
            String[] Folders = DeviceIDs.Select(ID => Directory.CreateDirectory(
                Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName).ToArray();
            Environment.SetEnvironmentVariable("WMI_USB_DRIVES",
                String.Join(";", DeviceIDs.Select((ID, i) => Folders[i] + @"|USBSTOR\DISK&VEN_X&PROD_Y\" + ID)));
            Made.AddRange(Folders);
            return Folders;
        }

        // Runs Act on a shown Form1 and gives the texts of the other forms that opened meanwhile.
        public static List<String> Run(Action<Form1> Act)
        {
            List<String> Texts = new List<String>();
            using (Form1 Window = new Form1())
            using (Timer Closer = new Timer())
            {
                Closer.Interval = 100;
                Closer.Tick += delegate
                {
                    foreach (Form Open in Application.OpenForms.Cast<Form>().Where(F => F != Window).ToArray())
                    {
                        FieldInfo Message = Open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Texts.Add(Message != null ? (String)Message.GetValue(Open) : Open.Text);
                        Open.Close();
                    }
                };
                Window.Show();
                Closer.Start();
                Act(Window);
            }
            return Texts;
        }

        public static void Click(Form1 Window, String Button)
        {
            ((Button)Window.Controls[Button]).PerformClick();
        }

        public static void CreateKeys(Form1 Window, String AppName)
        {
            Made.Add(KeyFile(AppName, "PublicKey"));
            Made.Add(KeyFile(AppName, "SecretKey"));
            Window.Controls["pApplicationNameText"].Text = AppName;
            Click(Window, "pCreateKeysButton");
        }

        // Types a licence for AppName, creates its keys and writes the dongle onto the stick at Index.
        public static List<String> WriteDongle(String AppName, int Index)
        {
            return Run(Window =>
            {
                Window.Controls["pUserNameText"].Text = "User";
                Window.Controls["pOrganizationText"].Text = "Organization";
                Window.Controls["pEditionText"].Text = "Pro";
                Window.Controls["pLicenseLimitText"].Text = "5";
                CreateKeys(Window, AppName);
                ((ComboBox)Window.Controls["pUsbDriveCombo"]).SelectedIndex = Index;
                Click(Window, "pWriteDongleButton");
            });
        }

        public static String KeyFile(String AppName, String Kind)
        {
            return Path.Combine(Application.StartupPath, AppName + "_" + Kind + ".xml");
        }

        public static String LicenceFile(String Stick, String AppName)
        {
            return Path.Combine(Stick, "EasyDongleCreator", AppName, "Authentication.xml");
        }

        // Builds a verifier as a protected application does, and checks that it showed the notice.
        public static DongleVerifierCore Verify(String AppName, params String[] VirtualFileAndDeviceID)
        {
            String PublicKey = new DongleCreatorSubClass().Execute_StrDeserialize(KeyFile(AppName, "PublicKey"));
            DongleVerifierCore Verifier = null;
            List<String> Texts = Run(Window => Verifier = VirtualFileAndDeviceID.Length == 0
                ? new DongleVerifierCore(PublicKey, AppName, Application.StartupPath)
                : new DongleVerifierCore(PublicKey, AppName, Application.StartupPath, VirtualFileAndDeviceID[0], VirtualFileAndDeviceID[1]));
            Assert.StartsWith(Notice, Texts.Single());
            return Verifier;
        }
    }

    /// <summary>
    /// Removes what the test made with Creator.
    /// </summary>
    public abstract class CreatorTest : IDisposable
    {
        public void Dispose()
        {
            foreach (String Item in Creator.Made)
            {
                if (Directory.Exists(Item))
                {
                    Directory.Delete(Item, true);
                }
                File.Delete(Item);
            }
            Creator.Made.Clear();
        }
    }
}
