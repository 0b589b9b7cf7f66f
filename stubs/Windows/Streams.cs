// Stand-in for the Windows Runtime (the UWP host): Windows.Storage.Streams over System.IO streams.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Storage.Streams
{
    public enum InputStreamOptions { None = 0, Partial = 1, ReadAhead = 2 }

    public interface IInputStream : IDisposable
    {
    }

    public interface IOutputStream : IDisposable
    {
    }

    public interface IRandomAccessStream : IInputStream, IOutputStream
    {
    }

    public interface IRandomAccessStreamWithContentType : IRandomAccessStream
    {
        string ContentType { get; }
    }

    /// <summary>One .NET stream seen as the WinRT stream interfaces.</summary>
    internal sealed class StreamAdapter : IRandomAccessStreamWithContentType
    {
        public StreamAdapter(Stream stream) { Stream = stream; }

        public StreamAdapter(Stream stream, string contentType) { Stream = stream; ContentType = contentType; }

        public Stream Stream { get; }

        public string ContentType { get; }

        public void Dispose() { Stream.Dispose(); }
    }

    public sealed class DataReader : IDisposable
    {
        private Stream _stream;
        private readonly MemoryStream _buffer = new MemoryStream();
        private int _position;

        public DataReader(IInputStream inputStream)
        {
            _stream = ((StreamAdapter)inputStream).Stream;
        }

        public InputStreamOptions InputStreamOptions { get; set; }

        public uint UnconsumedBufferLength { get { return (uint)(_buffer.Length - _position); } }

        public IAsyncOperation<uint> LoadAsync(uint count)
        {
            return LoadCoreAsync(count).AsAsyncOperation();
        }

        private async Task<uint> LoadCoreAsync(uint count)
        {
            byte[] chunk = new byte[count];
            int total = 0;
            while (total < count)
            {
                int read = await _stream.ReadAsync(chunk, total, (int)count - total);
                if (read == 0)
                {
                    break;
                }
                total += read;
                // ReadAhead is ignored in this stub, and only Partial changes the loop, ending it
                // after the first read that returns data; the library may read ahead past the
                // requested count under ReadAhead.
                if (InputStreamOptions == InputStreamOptions.Partial)
                {
                    break;
                }
            }
            _buffer.Seek(0, SeekOrigin.End);
            _buffer.Write(chunk, 0, total);
            return (uint)total;
        }

        public string ReadString(uint codeUnitCount)
        {
            // Neither this nor ReadBytes checks the count against UnconsumedBufferLength, while
            // the library throws when fewer bytes are loaded than requested.
            string text = Encoding.UTF8.GetString(_buffer.GetBuffer(), _position, (int)codeUnitCount);
            _position += (int)codeUnitCount;
            return text;
        }

        public void ReadBytes(byte[] value)
        {
            Array.Copy(_buffer.GetBuffer(), _position, value, 0, value.Length);
            _position += value.Length;
        }

        public IInputStream DetachStream()
        {
            IInputStream detached = new StreamAdapter(_stream);
            _stream = null;
            return detached;
        }

        public void Dispose()
        {
            _stream?.Dispose();
        }
    }

    public sealed class DataWriter : IDisposable
    {
        private Stream _stream;
        private readonly MemoryStream _pending = new MemoryStream();

        public DataWriter(IOutputStream outputStream)
        {
            _stream = ((StreamAdapter)outputStream).Stream;
        }

        public uint WriteString(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            _pending.Write(bytes, 0, bytes.Length);
            return (uint)bytes.Length;
        }

        public void WriteBytes(byte[] value)
        {
            _pending.Write(value, 0, value.Length);
        }

        public IAsyncOperation<uint> StoreAsync()
        {
            return StoreCoreAsync().AsAsyncOperation();
        }

        private async Task<uint> StoreCoreAsync()
        {
            uint length = (uint)_pending.Length;
            await _stream.WriteAsync(_pending.GetBuffer(), 0, (int)_pending.Length);
            _pending.SetLength(0);
            return length;
        }

        public IAsyncOperation<bool> FlushAsync()
        {
            return _stream.FlushAsync().ContinueWith(t => !t.IsFaulted).AsAsyncOperation();
        }

        public IOutputStream DetachStream()
        {
            IOutputStream detached = new StreamAdapter(_stream);
            _stream = null;
            return detached;
        }

        public void Dispose()
        {
            _stream?.Dispose();
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStream(this global::Windows.Storage.Streams.IRandomAccessStream windowsRuntimeStream)
        {
            return ((global::Windows.Storage.Streams.StreamAdapter)windowsRuntimeStream).Stream;
        }
    }
}
