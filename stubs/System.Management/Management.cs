// Stand-in for WMI's System.Management, which Mono does not implement and which is a Windows
// service. It holds only the members that the project calls. Its USB sticks come from the
// environment variable WMI_USB_DRIVES: entries separated by ';', each FOLDER|PNPDEVICEID, where
// FOLDER stands for the stick's drive. Each stick is a Win32_DiskDrive, associated with one
// Win32_DiskPartition, associated with one Win32_LogicalDisk whose DeviceID is FOLDER.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ObjectQuery
    {
        public string QueryString { get; set; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string scope, string queryString)
        {
            Query = new ObjectQuery { QueryString = queryString };
        }

        public ObjectQuery Query { get; private set; }

        // Runs the query set at this moment: the select of the USB disk drives, or the
        // associators of one disk drive or partition.
        public ManagementObjectCollection Get()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            Match assoc = Regex.Match(Query.QueryString, @"^ASSOCIATORS OF \{(\w+)\.DeviceID='(.*)'\}");
            foreach (ManagementObject drive in ManagementObject.UsbDrives())
            {
                if (Query.QueryString == "SELECT * FROM Win32_DiskDrive Where InterfaceType='USB'")
                {
                    found.Add(drive);
                }
                for (ManagementObject mo = drive; assoc.Success && mo.pAssociated != null; mo = mo.pAssociated)
                {
                    if (mo.pClass == assoc.Groups[1].Value && (string)mo.GetPropertyValue("DeviceID") == assoc.Groups[2].Value)
                    {
                        found.Add(mo.pAssociated);
                    }
                }
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private List<ManagementObject> pObjects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            pObjects = objects;
        }

        public int Count
        {
            get { return pObjects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return pObjects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        internal string pClass;
        internal ManagementObject pAssociated;
        private Dictionary<string, object> pProperties = new Dictionary<string, object>();

        private ManagementObject(string className, ManagementObject associated, params string[] namesAndValues)
        {
            pClass = className;
            pAssociated = associated;
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                pProperties[namesAndValues[i]] = namesAndValues[i + 1];
            }
        }

        // The disk drives of WMI_USB_DRIVES, as it is set now.
        internal static List<ManagementObject> UsbDrives()
        {
            List<ManagementObject> drives = new List<ManagementObject>();
            string[] entries = (Environment.GetEnvironmentVariable("WMI_USB_DRIVES") ?? "")
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < entries.Length; i++)
            {
                string[] parts = entries[i].Split('|');
                ManagementObject disk = new ManagementObject("Win32_LogicalDisk", null, "DeviceID", parts[0]);
                ManagementObject partition = new ManagementObject("Win32_DiskPartition", disk, "DeviceID", "Disk #" + i + ", Partition #0");
                drives.Add(new ManagementObject("Win32_DiskDrive", partition, "DeviceID", @"\\.\PHYSICALDRIVE" + i, "PNPDeviceID", parts[1]));
            }
            return drives;
        }

        public object GetPropertyValue(string propertyName)
        {
            return pProperties[propertyName];
        }

        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            List<ManagementObject> found = new List<ManagementObject>();
            if (pAssociated != null && pAssociated.pClass == relatedClass)
            {
                found.Add(pAssociated);
            }
            return new ManagementObjectCollection(found);
        }
    }
}
