// Stand-in for System.Management (WMI), for running BrisaZo under Mono on Linux, where Mono's own
// throws NotImplementedException and no WMI service runs. It holds only what BrisaZo calls.
// "Select * from <class>" gives the instance stored for that class in the folder that the
// environment variable WMI_STUB_DIR names: a file named after the class, with a line
// Property=Value for each property. No file, no instance.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public abstract class ManagementQuery
    {
        public virtual string QueryString { get; set; }
    }

    public class ObjectQuery : ManagementQuery
    {
    }

    public class WqlObjectQuery : ObjectQuery
    {
        public WqlObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementBaseObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null for a property that the instance does not hold.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                Properties.TryGetValue(propertyName, out value);
                return value;
            }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementObjectSearcher : Component
    {
        public ManagementObjectSearcher(ObjectQuery query)
        {
            Query = query;
        }

        public ObjectQuery Query { get; set; }

        public ManagementObjectCollection Get()
        {
            var instances = new List<ManagementBaseObject>();
            string folder = Environment.GetEnvironmentVariable("WMI_STUB_DIR") ?? "";
            string file = Path.Combine(folder, Regex.Match(Query.QueryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value);

            if (folder != "" && File.Exists(file))
            {
                var instance = new ManagementObject();
                foreach (string line in File.ReadAllLines(file))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                    {
                        instance.Properties[line.Substring(0, equals).Trim()] = line.Substring(equals + 1);
                    }
                }
                instances.Add(instance);
            }

            return new ManagementObjectCollection(instances);
        }
    }

    public class ManagementObjectCollection
    {
        private readonly List<ManagementBaseObject> instances;

        internal ManagementObjectCollection(List<ManagementBaseObject> instances)
        {
            this.instances = instances;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(instances.GetEnumerator());
        }

        public class ManagementObjectEnumerator : IDisposable
        {
            private List<ManagementBaseObject>.Enumerator instances;

            internal ManagementObjectEnumerator(List<ManagementBaseObject>.Enumerator instances)
            {
                this.instances = instances;
            }

            public ManagementBaseObject Current
            {
                get { return instances.Current; }
            }

            public bool MoveNext()
            {
                return instances.MoveNext();
            }

            public void Dispose()
            {
                instances.Dispose();
            }
        }
    }
}
