using System;
using System.IO;
using Xunit;

// The tests share the settings and the database file, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlogBot.Tests
{
    /// <summary>
    /// Points the user's application-data folder (where the database lives) at a new temporary
    /// folder, once per test run.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string AppData;

        static TestEnvironment()
        {
            AppData = Path.Combine(Path.GetTempPath(), "BlogBotTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        }

        public static void Init()
        {
        }
    }
}
