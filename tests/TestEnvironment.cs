using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

// The tests share settings.xml, the registry and Settings' cached instance.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VigilGarbenia.Tests
{
    /// <summary>
    /// Points Mono's registry at a temporary folder, clears the VIGIL keys and writes settings.xml
    /// beside the program, as the program reads them.
    /// </summary>
    public abstract class TestEnvironment
    {
        public const string VigilKey = @"SOFTWARE\ZenleBex\Vigil DVR";
        public static readonly string SettingsFile = Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "settings.xml");

        static TestEnvironment()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "vigil-garbenia-tests-registry"));
        }

        protected TestEnvironment()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\ZenleBex", false);
            File.Delete(SettingsFile);
        }

        /// <summary>
        /// settings.xml with a door on camera 2 that has a register and inputs, and one with no camera.
        /// </summary>
        protected static Settings WriteSettings()
        {
            File.WriteAllText(SettingsFile, "<Settings><Doors>" +
                "<Door><Name>Front Door</Name><VigilCamera>2</VigilCamera><POSRegister>1</POSRegister>" +
                "<VigilExternalDIOInputs><int>1</int><int>2</int><int>3</int><int>4</int></VigilExternalDIOInputs></Door>" +
                "<Door><Name>Back Door</Name></Door></Doors></Settings>");
            return Settings.GetInstance(true);
        }

        protected static RegistryKey VigilRegistry(string subKey)
        {
            return Registry.LocalMachine.CreateSubKey(VigilKey + subKey);
        }

        protected static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        protected static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
