/*
 * Custom actions for a Windows Installer session check the HKLM device class keys under
 * SYSTEM\CurrentControlSet\Control\Class and set the INSTALLSECURITYKEYREDIRECTION property to "1"
 * when a matching device is found. Both public actions pass a class GUID to DetectDevice, which
 * scans that class's subkeys for a MatchingDeviceId equal to the default value. Both actions
 * return Success, so a missing device only leaves the property unset.
 */
using System;
using Microsoft.Win32;
using WixToolset.Dtf.WindowsInstaller;

namespace DriverDetection
{
    public class DriverDetection
    {
        [CustomAction]
        public static ActionResult DetectSecurityKeyRedirectionDevice(Session session)
        {

            session.Log("Search for SecurityKeyRedirection Device in Device Manager Registry");
            // DetectDevice keeps its default attribute name and value here, so the two actions
            // differ only in the class GUID.
            if (DetectDevice(session, "{4d36e97d-e325-11ce-bfc1-08002be10318}"))

            {

                session.Log("SecurityKeyRedirection Device has been found");
                session["INSTALLSECURITYKEYREDIRECTION"] = "1";

            }

            else
            {
                session.Log("SecurityKeyRedirection Device has not been found");
            }

            // Success is returned on both paths, so detection never aborts the installation.
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult DetectSmartCardReaderDevice(Session session)
        {


            session.Log("Search for SmartCardReader Device in Device Manager Registry");
            if (DetectDevice(session, "{50dd5230-ba8a-11d1-bf5d-0000f805f530}"))

            {

                session.Log("SmartCardReader Device has been found");
                session["INSTALLSECURITYKEYREDIRECTION"] = "1";
            }

            else
            {
                session.Log("SmartCardReader Device has not been found");
            }

            return ActionResult.Success;
        }


        /// <summary>
        /// Returns true at the first matching subkey, and false if the class key is absent, cannot
        /// be opened, or no subkey matches.
        /// </summary>
        private static bool DetectDevice(Session session, string deviceManagerCategoryClassGuid,
              string deviceAttributeName = "MatchingDeviceId",
              string attributeValue = "root\\TVVirtualSmartCardReader")
        {
            // Try to open registry
            RegistryKey deviceEnumerationRoot;
            try
            {
                // OpenSubKey returns null instead of throwing when the key does not exist, which
                // the null check below handles.
                deviceEnumerationRoot = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Class\\" + deviceManagerCategoryClassGuid);
            }
            catch (Exception e)
            {
                session.Log(e.ToString());
                return false;
            }

            // Exit if we couldn't open registry
            if (deviceEnumerationRoot == null)
            {
                return false;
            }
            // Each subKey contains information about a device's configuration
            using (deviceEnumerationRoot)
            foreach (var deviceSubKeyName in deviceEnumerationRoot.GetSubKeyNames())
            {
                // Exceptions are caught for each subkey, so one unreadable subkey does not stop
                // the scan. The comparison is ordinal and ignores case.
                try
                {
                    
                    // Open device registry table
                    using (var deviceSubKey = deviceEnumerationRoot.OpenSubKey(deviceSubKeyName))
                    
                    if (string.Equals(deviceSubKey?.GetValue(deviceAttributeName).ToString(), attributeValue, StringComparison.OrdinalIgnoreCase))
                    {
                        session.Log("Found device " + deviceSubKeyName + " with device attribute " +
                                    deviceAttributeName + " with attribute value " + attributeValue);
                        
                        return true;
                    }

                }
                catch (Exception e)
                {
                    // Access-denied and disposed-key exceptions are skipped silently. Any other
                    // exception is logged before the loop moves on.
                    if (!(e is System.Security.SecurityException) && !(e is ObjectDisposedException))
                    {
                        session.Log(e.ToString());
                    }
                }

            }
            return false;
        }


    }
}
