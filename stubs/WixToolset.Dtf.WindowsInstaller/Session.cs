// Stand-in for the Windows Installer session of WixToolset.Dtf.WindowsInstaller, which NuGet does
// not serve here and whose host, Windows Installer, does not run on this machine. It holds only
// what the custom actions and their host example call.
using System;
using System.Collections.Generic;

namespace WixToolset.Dtf.WindowsInstaller
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public enum ActionResult
    {
        Success
    }

    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        // Writes the message as one line of the install log, here standard output.
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }

        // The session's property table; an unset property reads as the empty string.
        public string this[string property]
        {
            get
            {
                string value;
                return properties.TryGetValue(property, out value) ? value : "";
            }
            set
            {
                properties[property] = value;
            }
        }
    }
}
