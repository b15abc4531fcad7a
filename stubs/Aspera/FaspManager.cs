// Stand-in for Aspera's FASP Manager SDK: copies the file into a folder of this machine at a fixed rate.
using System;
using System.IO;
using System.Threading;

namespace Aspera
{
    public class FaspManager : IDisposable
    {
        private const int ChunkSize = 64 * 1024;
        private const int MillisecondsPerChunk = 20;

        private readonly CancellationTokenSource _disposed = new CancellationTokenSource();

        public void Transfer(string source, string destinationFolder, Action<int> progress, CancellationToken cancellation)
        {
            using (var stop = CancellationTokenSource.CreateLinkedTokenSource(cancellation, _disposed.Token))
            using (var input = File.OpenRead(source))
            using (var output = File.Create(Path.Combine(destinationFolder, Path.GetFileName(source))))
            {
                var buffer = new byte[ChunkSize];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    progress((int)(100 * input.Position / input.Length));
                    stop.Token.WaitHandle.WaitOne(MillisecondsPerChunk);
                    stop.Token.ThrowIfCancellationRequested();
                }
            }
        }

        public void Dispose()
        {
            _disposed.Cancel();
        }
    }
}
