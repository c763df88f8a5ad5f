/*
 * A window that makes a key pair for each application name and writes a signed licence onto a
 * chosen USB stick. ListUsbDrives fills the stick list and pDeviceIDs side by side from WMI, the
 * timer fills them again when pSubClass reports a change in removable disks, and picking a stick
 * copies its device ID into the text box. Create keys saves the pair as two XML files named after
 * the application; Write dongle reads the secret key back, signs the licence fields and the device
 * ID, and serialises the licence into a folder on the stick, so keys must be created before a
 * dongle can be written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Windows.Forms;
using DongleCreatorSub;

namespace DongleCreator
{
    public partial class Form1 : Form
    {
        // Public key of the system key pair whose secret key DongleVerifierCore holds.
        private const String pSystemPublicKey = "<RSAKeyValue><Modulus>iSPqYpqMGgNKNKNciJq3kLa4tpEvTuZHqUlBH2CZYm8ttv5R0my914gyQgu87pybe4hOuYhMlVIakaxGpRWAsIeRFAsD99ssXWg6tnTJ+vt4UOm2sSFTR2Oc/LQqh4Ch9cDGCN5VI+XmSeJXriT95lKwby3lCttRm5dTp8zGSRU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// One instance serves every call, so the removable-disk check in the constructor and the
        /// one in each timer tick work on the same instance.
        /// </summary>
        private DongleCreatorSubClass pSubClass = new DongleCreatorSubClass();
        // Device ID of each stick listed in pUsbDriveCombo, in the same order.
        private List<String> pDeviceIDs = new List<String>();

        public Form1()
        {
            InitializeComponent();
            this.Text = Program.MainWindowTitle;
            // The timer lists the sticks again only when the drives change after this.
            pSubClass.CheckRemovableDiskChanged();
            ListUsbDrives();
        }

        // Lists the drive of each USB stick, walking WMI as DongleVerifierCore.Verify does; GetRelated
        // follows the associations so that no query is built from values.
        private void ListUsbDrives()
        {
            // Both lists are cleared and filled together, so an index in the combo always points
            // at the same stick's device ID in pDeviceIDs.
            pUsbDriveCombo.Items.Clear();
            pDeviceIDs.Clear();
            using (ManagementObjectSearcher mos_drv = new ManagementObjectSearcher(@"root\CIMV2",
                "SELECT * FROM Win32_DiskDrive Where InterfaceType='USB'"))
            {
                foreach (ManagementObject mo_drv in mos_drv.Get())
                {
                    String PNPDeviceID_drv = mo_drv.GetPropertyValue("PNPDeviceID").ToString();
                    foreach (ManagementObject mo_part in mo_drv.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject mo_lp in mo_part.GetRelated("Win32_LogicalDisk"))
                        {
                            pUsbDriveCombo.Items.Add(mo_lp.GetPropertyValue("DeviceID").ToString());
                            // Keeps the part after the last backslash: for
                            // USBSTOR\DISK&VEN_X&PROD_Y\SERIAL1 that is SERIAL1. One entry is
                            // added per logical disk, so a stick with two partitions gets two
                            // entries that share a device ID.
                            pDeviceIDs.Add(PNPDeviceID_drv.Substring(PNPDeviceID_drv.LastIndexOf('\\') + 1));
                        }
                    }
                }
            }
            // pWriteDongleButton_Click reads this flag to tell a machine with no stick from a
            // stick that was not chosen.
            Program.pIsUSB_HardwareExist = pUsbDriveCombo.Items.Count != 0;
        }

        private void pDriveTimer_Tick(object sender, EventArgs e)
        {
            if (pSubClass.CheckRemovableDiskChanged())
            {
                // Listing again clears the combo, so the stick has to be chosen again after any
                // change in removable disks.
                ListUsbDrives();
            }
        }

        private void pUsbDriveCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 means nothing is chosen and is skipped, leaving pDeviceIDText as it
            // was.
            if (pUsbDriveCombo.SelectedIndex >= 0)
            {
                pDeviceIDText.Text = pDeviceIDs[pUsbDriveCombo.SelectedIndex];
            }
        }

        // <application name>_<Kind>.xml in the start-up folder.
        private String KeyFile(String Kind)
        {
            // For application name MyApp and kind SecretKey this gives <start-up
            // folder>\MyApp_SecretKey.xml; both buttons build names this way, so the name must be
            // the same when keys are created and when the dongle is written.
            return Path.Combine(Application.StartupPath, pApplicationNameText.Text + "_" + Kind + ".xml");
        }

        private void pCreateKeysButton_Click(object sender, EventArgs e)
        {
            // Without this check an empty name would give files called _PublicKey.xml and
            // _SecretKey.xml.
            if (pApplicationNameText.Text.Length == 0)
            {
                MessageBox.Show("Enter the application name.");
                return;
            }
            String PublicKey, SecretKey;
            pSubClass.CreateKeys(out PublicKey, out SecretKey);
            TYP_SERIALIZE_ERROR_CODE Error = pSubClass.Execute_StrSerialize(PublicKey, KeyFile("PublicKey"));
            // The secret key is saved only if the public key was, and the message reports the
            // first error met.
            if (Error == TYP_SERIALIZE_ERROR_CODE.ERR_NOTHING)
            {
                Error = pSubClass.Execute_StrSerialize(SecretKey, KeyFile("SecretKey"));
            }
            MessageBox.Show(Error == TYP_SERIALIZE_ERROR_CODE.ERR_NOTHING
                ? "Keys saved in " + Application.StartupPath : "Keys not saved: " + Error);
        }

        private void pWriteDongleButton_Click(object sender, EventArgs e)
        {
            if (pApplicationNameText.Text.Length == 0)
            {
                MessageBox.Show("Enter the application name.");
                return;
            }
            // Checked in this order: name, stick, then key file, so the first thing missing is the
            // one reported.
            if (pUsbDriveCombo.SelectedIndex < 0)
            {
                MessageBox.Show(Program.pIsUSB_HardwareExist ? "Choose a USB stick." : "No USB stick found.");
                return;
            }
            if (!File.Exists(KeyFile("SecretKey")))
            {
                MessageBox.Show("Create the keys first.");
                return;
            }
            // The secret key comes from the file and not from a field, so a dongle can be written
            // in a later session than the keys.
            String SecretKey = pSubClass.Execute_StrDeserialize(KeyFile("SecretKey"));
            TYP_DCLICENSE License = new TYP_DCLICENSE();
            License.UserName = pUserNameText.Text;
            License.OrganizationName = pOrganizationText.Text;
            License.nIjde4eJEeWQf = pEditionText.Text;
            License.Sneee8EEewe1QZ = pSubClass.CreateDigitalSignature(License.nIjde4eJEeWQf, SecretKey);
            License.Ldew64JMpeuDi = pLicenseLimitText.Text;
            License.sLdDI3hjAlfyhwRE = pSubClass.CreateDigitalSignature(License.Ldew64JMpeuDi, SecretKey);
            // RSA with PKCS#1 padding encodes at most 117 bytes at once, so the device ID's
            // signature is encoded in pieces, in order.
            String DeviceSignature = pSubClass.CreateDigitalSignature(pDeviceIDText.Text, SecretKey);
            License.d8Hje38d7IsSl = new List<String>();
            // Cuts the signature into pieces of at most 117 characters: a 300-character signature
            // gives pieces 0 to 116, 117 to 233 and 234 to 299, three encoded strings.
            for (int i = 0; i < DeviceSignature.Length; i += 117)
            {
                License.d8Hje38d7IsSl.Add(pSubClass.EncodeString(
                    DeviceSignature.Substring(i, Math.Min(117, DeviceSignature.Length - i)), pSystemPublicKey));
            }
            // Only when Program.pDongleCreatorLicenseOK is true are the application name and its
            // signature added to the licence.
            if (Program.pDongleCreatorLicenseOK)
            {
                License.ajr8UUY8weEg42hHHZq = pApplicationNameText.Text;
                License.airSi8rp2iaYIGhsdSs = pSubClass.CreateDigitalSignature(License.ajr8UUY8weEg42hHHZq, SecretKey);
            }
            // The path that DongleVerifierCore.Verify builds.
            String Folder = pUsbDriveCombo.Text + @"\EasyDongleCreator\" + pApplicationNameText.Text;
            // Creates any missing level of the folder and leaves an existing one as it is.
            Directory.CreateDirectory(Folder);
            TYP_SERIALIZE_ERROR_CODE Error = pSubClass.Execute_DataSerialize(License, Folder + @"\Authentication.xml");
            MessageBox.Show(Error == TYP_SERIALIZE_ERROR_CODE.ERR_NOTHING
                ? "Dongle written: " + Folder : "Dongle not written: " + Error);
        }
    }
}
