using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELNEFEN.Tests
{
    /// <summary>Every test run gets a local folder of its own (the Windows stand-in reads WINDOWS_LOCAL_FOLDER).</summary>
    internal static class TestEnvironment
    {
        public static string LocalFolder { get; private set; }

        /// <summary>
        /// Runs once when the test assembly loads, so the variable is set before any test reads the
        /// local folder.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            // The GUID suffix keeps runs from sharing or reusing each other's files.
            LocalFolder = Path.Combine(Path.GetTempPath(), "welnefen-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(LocalFolder);
            Environment.SetEnvironmentVariable("WINDOWS_LOCAL_FOLDER", LocalFolder);
        }
    }
}
