/*
 * Each test writes device keys under HKLM, runs one or both custom actions on a Session, and
 * checks the captured log text and the INSTALLSECURITYKEYREDIRECTION property. Dispose removes the
 * keys after every test, so each test starts with no device classes.
 */
using System;
using System.IO;
using Microsoft.Win32;
using WixToolset.Dtf.WindowsInstaller;
using Xunit;

namespace Tests
{
    // Runs the custom actions as the installer does, on device keys written under a temporary
    // MONO_REGISTRY_PATH in place of the machine's registry.
    public class DriverDetectionTests : IDisposable
    {
        /// <summary>
        /// The trailing backslash lets the class GUIDs append directly, and Dispose deletes
        /// everything under this prefix.
        /// </summary>
        const string ClassKey = @"SYSTEM\CurrentControlSet\Control\Class\";
        const string SecurityKeyRedirectionClass = ClassKey + "{4d36e97d-e325-11ce-bfc1-08002be10318}";
        const string SmartCardReaderClass = ClassKey + "{50dd5230-ba8a-11d1-bf5d-0000f805f530}";
        const string Property = "INSTALLSECURITYKEYREDIRECTION";

        static DriverDetectionTests()
        {
            // This is a static constructor so the variable is set before the class first touches
            // Registry.LocalMachine.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test and disposes it afterwards. Passing false
            // means no exception is thrown when a test wrote no keys.
            Registry.LocalMachine.DeleteSubKeyTree(ClassKey, false);
        }

        static void AddDevice(string classKey, string deviceKey, string matchingDeviceId)
        {
            // CreateSubKey also creates any missing parent keys, including the class key itself.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(classKey + "\\" + deviceKey))
            {
                // Passing null leaves the device key without a MatchingDeviceId value.
                if (matchingDeviceId != null)
                {
                    key.SetValue("MatchingDeviceId", matchingDeviceId);
                }
            }
        }

        // Runs the action, checks that it succeeds, and returns what it logged.
        static string Run(Func<Session, ActionResult> action, Session session)
        {
            // Session.Log writes to Console, so swapping Console.Out captures the actions' log
            // text.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Assert.Equal(ActionResult.Success, action(session));
            }
            finally
            {
                // Restoring in finally keeps a failed assertion from leaving the console
                // redirected for later tests.
                Console.SetOut(console);
            }
            return log.ToString();
        }

        [Fact]
        public void SecurityKeyRedirectionDeviceSetsThePropertyThatTheNextActionKeeps()
        {
            // The second action finds no device, yet the property set by the first action must
            // stay "1".
            AddDevice(SecurityKeyRedirectionClass, "0000", @"ROOT\TVVIRTUALSMARTCARDREADER");
            Session session = new Session();

            Assert.Contains("SecurityKeyRedirection Device has been found", Run(DriverDetection.DriverDetection.DetectSecurityKeyRedirectionDevice, session));
            Assert.Contains("SmartCardReader Device has not been found", Run(DriverDetection.DriverDetection.DetectSmartCardReaderDevice, session));
            Assert.Equal("1", session[Property]);
        }

        [Fact]
        public void SmartCardReaderDeviceSetsTheProperty()
        {
            // The lowercase ID still matches, so device IDs are compared case-insensitively.
            AddDevice(SmartCardReaderClass, "0000", @"root\tvvirtualsmartcardreader");
            Session session = new Session();

            Assert.Contains("SmartCardReader Device has been found", Run(DriverDetection.DriverDetection.DetectSmartCardReaderDevice, session));
            Assert.Equal("1", session[Property]);
        }

        [Fact]
        public void DeviceKeyWithoutMatchingDeviceIdIsSkipped()
        {
            AddDevice(SmartCardReaderClass, "0000", null);
            AddDevice(SmartCardReaderClass, "0001", @"ROOT\TVVIRTUALSMARTCARDREADER");
            Session session = new Session();

            // The key with no MatchingDeviceId is passed over, and the search goes on to find
            // 0001.
            Assert.Contains("Found device 0001", Run(DriverDetection.DriverDetection.DetectSmartCardReaderDevice, session));
            Assert.Equal("1", session[Property]);
        }

        [Fact]
        public void MissingClassKeyOrNoMatchingDeviceLeavesThePropertyUnset()
        {
            // The security-key class is never written, and the smart-card reader has a different
            // ID, so the property is never set and reads as "".
            AddDevice(SmartCardReaderClass, "0000", @"ROOT\OtherReader");
            Session session = new Session();

            Assert.Contains("SecurityKeyRedirection Device has not been found", Run(DriverDetection.DriverDetection.DetectSecurityKeyRedirectionDevice, session));
            Assert.Contains("SmartCardReader Device has not been found", Run(DriverDetection.DriverDetection.DetectSmartCardReaderDevice, session));
            Assert.Equal("", session[Property]);
        }
    }
}
