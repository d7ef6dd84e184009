// Stand-in for System.Management (Windows WMI, which Mono does not implement): answers the
// Win32_LogicalDisk query that MyFunctions.GetDriveSerialNumber makes, from this machine's mounted drives.
// A drive's Name is its mount point; its VolumeSerialNumber is the device number that Linux gives the
// mounted file system (major and minor, in hex). Other classes yield no object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName] => properties.TryGetValue(propertyName, out var value) ? value : null;
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator() => objects.GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            var result = new List<ManagementObject>();
            // Only SELECT, FROM one class, and at most one WHERE property = 'value' test are
            // understood, and the selected property list is ignored, whereas WMI evaluates full
            // WQL.
            var match = Regex.Match(query, @"^\s*SELECT\s+.+?\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'((?:[^'\\]|\\.)*)')?\s*$", RegexOptions.IgnoreCase);
            if (!match.Success || !match.Groups[1].Value.Equals("Win32_LogicalDisk", StringComparison.OrdinalIgnoreCase))
                return new ManagementObjectCollection(result);

            foreach (var drive in DriveInfo.GetDrives())
            {
                var disk = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                {
                    ["Name"] = drive.Name,
                    ["VolumeSerialNumber"] = DeviceNumber(drive.Name)
                };
                if (match.Groups[2].Success)
                {
                    var wanted = match.Groups[3].Value.Replace("\\'", "'");
                    if (!string.Equals(Convert.ToString(disk.TryGetValue(match.Groups[2].Value, out var v) ? v : null), wanted, StringComparison.OrdinalIgnoreCase))
                        continue;
                }
                result.Add(new ManagementObject(disk));
            }
            return new ManagementObjectCollection(result);
        }

        /// <summary>The major:minor device number of the file system mounted at mountPoint, as 8 hex digits.</summary>
        private static string DeviceNumber(string mountPoint)
        {
            try
            {
                foreach (var line in File.ReadLines("/proc/self/mountinfo"))
                {
                    var fields = line.Split(' ');
                    if (fields.Length > 4 && fields[4] == mountPoint.TrimEnd('/').PadRight(1, '/'))
                    {
                        var numbers = fields[2].Split(':').Select(int.Parse).ToArray();
                        // For example, device 8:1 gives 8 << 20 | 1 = 0x800001, that is
                        // "00800001". WMI instead reports the serial number stored in the volume's
                        // file system.
                        return (numbers[0] << 20 | numbers[1]).ToString("X8");
                    }
                }
            }
            catch (IOException)
            {
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
