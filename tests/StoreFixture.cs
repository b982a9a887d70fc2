using System;
using System.IO;
using Welririx.Core.Data;
using Xunit;

// The store is one static DataStore: test classes take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Incident.Tests
{
    // Points the store at a fresh copy of web/App_Data/Seed.xml in a temp folder, for one test class.
    public sealed class StoreFixture : IDisposable
    {
        /// <summary>
        /// A new folder for each fixture, so each test class starts from the seed.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "welririx-" + Guid.NewGuid().ToString("N"));

        public StoreFixture()
        {
            Directory.CreateDirectory(dir);
            File.Copy(FindSeed(), Path.Combine(dir, "Seed.xml"));
            // The data file does not exist yet. The copy of Seed.xml sits beside it.
            DataStore.Open(DataFile, Path.Combine(dir, "Seed.xml"));
        }

        public string DataFile { get { return Path.Combine(dir, "Welririx.xml"); } }

        static string FindSeed()
        {
            // Walks up from the test binaries until web/App_Data/Seed.xml is found, and throws
            // after the file system root.
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string seed = Path.Combine(d.FullName, "web", "App_Data", "Seed.xml");
                if (File.Exists(seed)) return seed;
            }
            throw new FileNotFoundException("web/App_Data/Seed.xml not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose()
        {
            // The static store is closed before its folder is deleted, so the next test class
            // never meets a deleted path.
            DataStore.Open(null, null);
            Directory.Delete(dir, true);
        }
    }
}
