// Stand-in for System.Management (WMI) under Mono, where new ManagementClass("Win32_Process").GetInstances()
// throws. Only what the setup helper's /initCheck calls: the Win32_Process instances of this machine's
// real processes, read from /proc, with Name (an image name as Windows gives it: "X.exe" for "mono X.exe"),
// ProcessId, CommandLine (null when empty) and GetOwner's "User".
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class InvokeMethodOptions
    {
    }

    public class ManagementBaseObject
    {
        protected readonly Dictionary<string, object> mProperties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return mProperties[propertyName]; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        private readonly string mOwner;

        internal ManagementObject(string procDir)
        {
            string[] args = File.ReadAllText(Path.Combine(procDir, "cmdline")).Split('\0').Where(a => a.Length > 0).ToArray();
            int first = 0;
            if (args.Length > 1 && Path.GetFileName(args[0]).StartsWith("mono"))
            {
                // Mono のプログラムは Windows と同じく .exe を実行ファイルとする
                while (first < args.Length - 1 && args[first].IndexOf(".exe", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    first++;
                }
            }
            string name = args.Length > 0 ? Path.GetFileName(args[first]) : File.ReadAllText(Path.Combine(procDir, "comm")).Trim();
            mProperties["Name"] = name;
            mProperties["ProcessId"] = uint.Parse(Path.GetFileName(procDir));
            mProperties["CommandLine"] = args.Length > 0 ? string.Join(" ", args.Skip(first)) : null;

            string uid = File.ReadAllLines(Path.Combine(procDir, "status")).First(l => l.StartsWith("Uid:")).Split('\t')[1];
            mOwner = File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')).Where(f => f.Length > 2 && f[2] == uid)
                .Select(f => f[0]).DefaultIfEmpty(uid).First();
        }

        /// <summary>
        /// Only GetOwner is answered here, with just "User", and inParameters and options are
        /// ignored. Any other method throws NotSupportedException, whereas System.Management
        /// invokes the WMI method.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (methodName != "GetOwner")
            {
                throw new NotSupportedException(methodName);
            }
            return new OwnerObject(mOwner);
        }

        private class OwnerObject : ManagementBaseObject
        {
            internal OwnerObject(string user)
            {
                mProperties["User"] = user;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> mObjects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            mObjects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return mObjects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string mPath;

        public ManagementClass(string path)
        {
            mPath = path;
        }

        /// <summary>
        /// Only "Win32_Process" is served. Any other path throws NotSupportedException, unlike
        /// System.Management, which queries WMI for that class.
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            if (mPath != "Win32_Process")
            {
                throw new NotSupportedException(mPath);
            }
            List<ManagementObject> list = new List<ManagementObject>();
            foreach (string dir in Directory.GetDirectories("/proc").Where(d => Path.GetFileName(d).All(char.IsDigit)))
            {
                try
                {
                    list.Add(new ManagementObject(dir));
                }
                catch (IOException)
                {
                    // 読み取り中に終了したプロセス
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return new ManagementObjectCollection(list);
        }

        public void Dispose()
        {
        }
    }
}
