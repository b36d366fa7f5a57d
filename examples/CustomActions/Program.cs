using System;
using WixToolset.Dtf.WindowsInstaller;

namespace CustomActions
{
    // The host's part: runs both custom actions on one session, in the installer's sequence,
    // and prints the property they set.
    class Program
    {
        static void Main(string[] args)
        {
            Session session = new Session();
            DriverDetection.DriverDetection.DetectSecurityKeyRedirectionDevice(session);
            DriverDetection.DriverDetection.DetectSmartCardReaderDevice(session);
            Console.WriteLine("INSTALLSECURITYKEYREDIRECTION=" + session["INSTALLSECURITYKEYREDIRECTION"]);
        }
    }
}
