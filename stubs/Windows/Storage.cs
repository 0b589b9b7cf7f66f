// Stand-in for the Windows Runtime (the UWP host): Windows.Storage over System.IO.
// The app's local folder is the folder that the environment variable WINDOWS_LOCAL_FOLDER
// names (read at each use), else "WELNEFEN-LocalState" under the temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { GenerateUniqueName = 0, ReplaceExisting = 1, FailIfExists = 2, OpenIfExists = 3 }

    public enum FileAccessMode { Read = 0, ReadWrite = 1 }

    public enum StorageDeleteOption { Default = 0, PermanentDelete = 1 }

    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("WINDOWS_LOCAL_FOLDER");
                if (string.IsNullOrEmpty(path))
                {
                    path = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "WELNEFEN-LocalState");
                }
                Directory.CreateDirectory(path);
                return new StorageFolder(global::System.IO.Path.GetFullPath(path));
            }
        }
    }

    public sealed class StorageFolder
    {
        public StorageFolder(string path) { Path = path; }

        public string Path { get; }

        public string Name { get { return global::System.IO.Path.GetFileName(Path); } }

        private string Child(string name)
        {
            return global::System.IO.Path.Combine(Path, name.Replace('\\', '/'));
        }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            return Task.Run(() =>
            {
                string path = Child(name);
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("The system cannot find the file specified.", path);
                }
                return new StorageFile(path);
            }).AsAsyncOperation();
        }

        public IAsyncOperation<StorageFolder> GetFolderAsync(string name)
        {
            return Task.Run(() =>
            {
                string path = Child(name);
                if (!Directory.Exists(path))
                {
                    throw new FileNotFoundException("The system cannot find the file specified.", path);
                }
                return new StorageFolder(path);
            }).AsAsyncOperation();
        }

        /// <summary>
        /// With GenerateUniqueName an existing folder is simply opened and returned here, whereas
        /// Windows.Storage creates a new folder under a unique generated name.
        /// </summary>
        public IAsyncOperation<StorageFolder> CreateFolderAsync(string name, CreationCollisionOption option)
        {
            return Task.Run(() =>
            {
                string path = Child(name);
                if (Directory.Exists(path) && option == CreationCollisionOption.FailIfExists)
                {
                    throw new IOException("Cannot create a file when that file already exists.");
                }
                if (Directory.Exists(path) && option == CreationCollisionOption.ReplaceExisting)
                {
                    Directory.Delete(path, true);
                }
                Directory.CreateDirectory(path);
                return new StorageFolder(path);
            }).AsAsyncOperation();
        }

        public IAsyncOperation<IReadOnlyList<StorageFile>> GetFilesAsync()
        {
            return Task.Run(() => (IReadOnlyList<StorageFile>)Directory.GetFiles(Path).Select(f => new StorageFile(f)).ToList()).AsAsyncOperation();
        }

        public IAsyncOperation<IReadOnlyList<StorageFolder>> GetFoldersAsync()
        {
            return Task.Run(() => (IReadOnlyList<StorageFolder>)Directory.GetDirectories(Path).Select(f => new StorageFolder(f)).ToList()).AsAsyncOperation();
        }

        public IAsyncAction DeleteAsync()
        {
            return DeleteAsync(StorageDeleteOption.Default);
        }

        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            return Task.Run(() => Directory.Delete(Path, true)).AsAsyncAction();
        }
    }

    public sealed class StorageFile
    {
        public StorageFile(string path) { Path = path; }

        public string Path { get; }

        public string Name { get { return global::System.IO.Path.GetFileName(Path); } }

        /// <summary>The MIME type, from the file name's extension.</summary>
        public string ContentType
        {
            get
            {
                // The type comes from this fixed table of extensions, and anything else is
                // application/octet-stream, whereas Windows.Storage takes it from the system's
                // registered file types.
                switch (global::System.IO.Path.GetExtension(Path).ToLowerInvariant())
                {
                    case ".wav": return "audio/wav";
                    case ".mp3": return "audio/mpeg";
                    case ".png": return "image/png";
                    case ".jpg":
                    case ".jpeg": return "image/jpeg";
                    case ".gif": return "image/gif";
                    case ".vcf": return "text/vcard";
                    case ".txt": return "text/plain";
                    default: return "application/octet-stream";
                }
            }
        }

        public IAsyncOperation<IRandomAccessStreamWithContentType> OpenReadAsync()
        {
            return Task.Run(() =>
            {
                Stream stream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                return (IRandomAccessStreamWithContentType)new StreamAdapter(stream, ContentType);
            }).AsAsyncOperation();
        }

        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            return Task.Run(() =>
            {
                Stream stream = accessMode == FileAccessMode.Read
                    ? new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)
                    : new FileStream(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                return (IRandomAccessStream)new StreamAdapter(stream);
            }).AsAsyncOperation();
        }

        public IAsyncAction DeleteAsync()
        {
            return DeleteAsync(StorageDeleteOption.Default);
        }

        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            return Task.Run(() => File.Delete(Path)).AsAsyncAction();
        }
    }
}
