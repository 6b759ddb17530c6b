using System;
using System.IO;
using Brain_O.Localization;
using BrainO.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrainO.Tests
{
    /// <summary>
    /// Gives each test a fresh HOME (so a fresh personal folder) and the app started on the
    /// stand-in phone there, as host/Program starts it.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        private readonly string oldHome;

        protected PhoneTest()
        {
            oldHome = Environment.GetEnvironmentVariable("HOME");
            Home = Path.Combine(Path.GetTempPath(), "brain-o-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Phone = Phone.Start();
        }

        protected string Home { get; }

        protected Phone Phone { get; private set; }

        protected Screen Screen
        {
            get { return Phone.Screen; }
        }

        protected static string Localize(string key)
        {
            return Localizator.Localize(key);
        }

        /// <summary>
        /// Starts the app again on the same HOME, like a new process.
        /// </summary>
        protected void Relaunch()
        {
            Phone = Phone.Start();
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            try
            {
                Directory.Delete(Home, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
