// Stand-in for Apple's Bonjour (DNS-SD) service: a registration is a file of key=value lines in <temp>/bonjour/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bonjour
{
    public class ServiceRegistration : IDisposable
    {
        private readonly string _path;

        public ServiceRegistration(string name, int port, IDictionary<string, string> txtRecord)
        {
            var folder = Path.Combine(Path.GetTempPath(), "bonjour");
            Directory.CreateDirectory(folder);
            _path = Path.Combine(folder, name);
            File.WriteAllLines(_path, new[] { "port=" + port }.Concat(txtRecord.Select(entry => entry.Key + "=" + entry.Value)));
        }

        public void Dispose()
        {
            File.Delete(_path);
        }
    }
}
