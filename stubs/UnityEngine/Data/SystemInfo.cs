// A stand-in for the Unity engine: SystemInfo, the device's identity and size.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // A stable id, kept in a file under Application.persistentDataPath.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                lock (typeof(SystemInfo))
                {
                    if (File.Exists(file))
                    {
                        string id = File.ReadAllText(file).Trim();
                        if (id.Length > 0) return id;
                    }
                    string made = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, made);
                    return made;
                }
            }
        }

        // In megabytes, as a device of today reports it.
        public static int systemMemorySize { get { return 4096; } }
    }
}
