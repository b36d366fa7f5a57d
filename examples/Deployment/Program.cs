using System;
using System.Linq;
using Intel.Deployment;

namespace Deployment
{
    // Loads a deployment config, prints its OS targets merged into one set, and saves it again.
    // Usage: Deployment.exe CONFIG.xml OUT.xml
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Current OS: " + OSInfo.GetCurrentOSInfo());

            ConfigFile config = ConfigFile.Load(args[0]);
            OSInfoSet supportedOS = new OSInfoSet();
            foreach (ConfigINF inf in config.INFList)
            {
                Console.WriteLine(inf.SourceFile + ":");
                foreach (OSInfo os in inf.SupportedOSList)
                {
                    Console.WriteLine("  " + os + "  " + GetMUPString(os));
                }
                supportedOS.AddRange(inf.SupportedOSList);
            }

            Console.WriteLine("Merged OS targets: " + string.Join(", ", supportedOS));
            Console.WriteLine("MUP systems: " + string.Join(", ", supportedOS.GetMupCompatibleOS().Select(os => os.ToMUPString())));

            config.Save(args[1]);
            Console.WriteLine("Saved " + args[1]);
        }

        // An OS target too vague for a MUP name gives the library's message instead.
        static string GetMUPString(OSInfo os)
        {
            try
            {
                return os.ToMUPString();
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
