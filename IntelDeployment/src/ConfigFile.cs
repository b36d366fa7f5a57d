using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;

using System.Runtime.InteropServices;

namespace Intel.Deployment
{
    /// <summary>
    /// Serialized as one element with four attributes; HasParameter keeps its false default when
    /// the attribute is absent.
    /// </summary>
    public class IIFSwitchDefinition
    {
        [XmlAttribute("Name")]
        public string Name;

        [XmlAttribute("HasParameter")]
        public bool HasParameter = false;

        [XmlAttribute("SetVarName")]
        public string SetVarName;

        [XmlAttribute("SetVarValue")]
        public string SetVarValue;
    }

    /// <summary>
    /// Each Add first rejects or absorbs entries by the isSubset covering test, then may widen the
    /// input before storing it, so the stored entries can be broader than anything passed in.
    /// </summary>
    public class OSInfoSet : IEnumerable<OSInfo>
    {
        /// <summary>
        /// Kept in insertion order; RemoveAll compacts it in place.
        /// </summary>
        protected List<OSInfo> osList = new List<OSInfo>();

        /// <summary>
        /// Example: with NTx86.6.1 stored, adding NTamd64.6.1 passes both covering checks because
        /// the architectures differ; the architecture step then finds NTx86.6.1, removes it and
        /// stores NT.6.1.
        /// </summary>
        public void Add(OSInfo os)
        {
            // An existing entry whose specified fields all equal the input's already covers it, so
            // exact duplicates and narrower inputs are dropped here.
            if (this.Contains(os))
            {
                return;
            }
            // Removes stored entries the input covers, e.g. adding NT.6.1 removes NTx86.6.1.1.
            osList.RemoveAll(x => os.isSubset(x));

            // Copies the input by printing and reparsing its dotted string, so the field changes
            // below leave the caller's object alone; the hex product type and suite mask parse
            // back to the same values.
            OSInfo mergedOS = new OSInfo(os.ToString());

            // For arch, allow More restrictive OS (e.g. xx-19004-NTamd64) to override less restrictive ones (e.g. xx-19004-NT)
            if (os.Arch.HasValue)
            {
                // Cleared before matching so that, if a sibling with another architecture exists,
                // the stored entry has no architecture; the product type step below also compares
                // against this cleared value.
                mergedOS.Arch = null;
                // Matches entries of any architecture whose version, product type and suite mask
                // equal the input's, compared as nullables so null only equals null.
                Predicate<OSInfo> otherArch = x => x.MajorVer == mergedOS.MajorVer && x.MinorVer == mergedOS.MinorVer &&
                    x.ProductType == mergedOS.ProductType && x.SuiteMask == mergedOS.SuiteMask;
                if (osList.FirstOrDefault(x => otherArch(x)) != null)
                {
                    osList.RemoveAll(otherArch);
                }
                else
                {
                    // No sibling was found, so the input's own architecture is kept.
                    mergedOS.Arch = os.Arch;
                }
            }


            // For ProdType, allow More restrictive OS (e.g. xx-7601-NT) to override less restrictive ones (e.g. xx-7601-NTamd64)
            if (os.ProductType.HasValue)
            {
                mergedOS.ProductType = null;
                Predicate<OSInfo> otherProductType = x => x.Arch == mergedOS.Arch && x.MajorVer == mergedOS.MajorVer &&
                    x.MinorVer == mergedOS.MinorVer && x.SuiteMask == mergedOS.SuiteMask;
                if (osList.FirstOrDefault(x => otherProductType(x)) != null)
                {
                    osList.RemoveAll(otherProductType);
                }
                else
                {
                    mergedOS.ProductType = os.ProductType;
                }
            }

            osList.Add(mergedOS);
        }

        public void AddRange(IEnumerable<OSInfo> osRange)
        {
            // Each element goes through Add, so later elements are checked and merged against
            // earlier ones from the same range.
            foreach (OSInfo o in osRange)
            {
                this.Add(o);
            }
        }

        public bool Contains(OSInfo os)
        {
            return osList.FirstOrDefault(x => x.isSubset(os)) != null;
        }

        public IEnumerable<OSInfo> GetMupCompatibleOS()
        {
            return OSInfo.GetAllMUPSystems().Where(x => this.Contains(x));
        }

        #region Inheritance
        // Implement IEnumerable so that collection initializers can be used.
        public IEnumerator<OSInfo> GetEnumerator()
        {
            // Hands out the backing list's enumerator, so adding during enumeration makes the next
            // MoveNext throw InvalidOperationException.
            return osList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return osList.GetEnumerator();
        }
        #endregion
    }

    /// <summary>
    /// XmlElement on the lists writes repeated OSInfo and DriverFile children with no wrapping
    /// element; the file-name attributes keep their defaults when missing from the XML.
    /// </summary>
    public class ConfigINF
    {
        [XmlElement("OSInfo")]
        public List<OSInfo> SupportedOSList = new List<OSInfo>();

        [XmlAttribute("SourceFile")]
        public string SourceFile = "driver.inf";

        [XmlAttribute("TargetFile")]
        public string TargetFile = "targetFile.inf";

        [XmlElement("DriverFile")]
        public List<DriverFile> DriverFiles = new List<DriverFile>();
    }

    /// <summary>
    /// Two file names stored as attributes; a missing attribute leaves the initializer's value.
    /// </summary>
    public class DriverFile
    {
        [XmlAttribute("SourceFile")]
        public string SourceFile = "driver.sys";
        [XmlAttribute("TargetFile")]
        public string TargetFile = "targetFile.sys";
    }

    // Class ConfigFile
    public class ConfigFile
    {
        [XmlElement("Properties")]
        public ProjProperties Properties = new ProjProperties();

        /// <summary>
        /// XmlArrayItem yields a wrapper element named after the field with one INF child per
        /// entry.
        /// </summary>
        [XmlArrayItem("INF")]
        public List<ConfigINF> INFList = new List<ConfigINF>();

        /// <summary>
        /// Each item is read and written through OSInfo's IXmlSerializable members, so its fields
        /// appear as attributes.
        /// </summary>
        [XmlArrayItem("OSInfo")]
        public List<OSInfo> CompatibleOSList = new List<OSInfo>();


        [XmlArrayItem("IIFSwitch")]
        public List<IIFSwitchDefinition> Switches = new List<IIFSwitchDefinition>();

        /// <summary>
        /// Errors opening the file or parsing the XML propagate to the caller; the using block
        /// disposes the reader either way.
        /// </summary>
        public static ConfigFile Load(string fileName)
        {
            ConfigFile newFile = null;

            XmlSerializer serializer = new XmlSerializer(typeof(ConfigFile));
            using (StreamReader sr = new StreamReader(fileName))
            {
                newFile = serializer.Deserialize(sr) as ConfigFile;
            }
            return newFile;
        }

        public void Save(string fileName)
        {
            // Rejected before any directory or file is touched.
            if (fileName == null)
            {
                throw new NullReferenceException("Config fileName cannot be null");
            }

            XmlSerializer serializer = new XmlSerializer(typeof(ConfigFile));

            // GetDirectoryName gives an empty string for a bare file name, which skips creation;
            // otherwise missing parent directories are created, since StreamWriter does not create
            // them.
            var dirName = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            // Append is false, so an existing file is overwritten.
            using (TextWriter writer = new StreamWriter(fileName, false))
            {
                serializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// XmlSerializer calls a ShouldSerialize method named after the member, so an empty
        /// Switches list is left out of the saved XML.
        /// </summary>
        public bool ShouldSerializeSwitches()
        {
            return (this.Switches.Count() > 0);
        }
    }

    /// <summary>
    /// Fields become child elements of Properties; XmlSerializer omits those that are null.
    /// </summary>
    public class ProjProperties
    {
        public string Name;
        public string SetupFileName;
        public string UpgradeCode;

    }


    /// <summary>
    /// Member names double as the suffix after NT in the dotted string and as the Arch attribute
    /// value parsed without regard to case.
    /// </summary>
    public enum OSArchitecture
    {
        x86,
        ia64,
        amd64
    }

    public class OSInfo : IXmlSerializable
    {
        /// <summary>
        /// Every field is null, so AnyOS.isSubset returns true for any OSInfo.
        /// </summary>
        public static OSInfo AnyOS = new OSInfo("NT");

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; every field stays null.
        /// </summary>
        public OSInfo() { }

        public OSInfo( string targetOSString )
        {
            string[] tokens = targetOSString.Split('.');
            int count = tokens.Length;

            if (count == 0)
            { throw new ArgumentException("Wrong TargetOSString format or string empty"); }

            // Trimming lets spaces surround the dots.
            for (int i = 0; i < count; ++i)
            { tokens[i] = tokens[i].Trim(); }

            switch( tokens[0] )
            {
                case "NTx86":
                    this.Arch = OSArchitecture.x86;
                    break;
                case "NTamd64":
                // Alias for amd64; ToString always prints NTamd64.
                case "NTx64":
                    this.Arch = OSArchitecture.amd64;
                    break;
                case "NTia64":
                    this.Arch = OSArchitecture.ia64;
                    break;
                case "NT":
                    this.Arch = null;
                    break;
                // Any other prefix, including an empty string, throws.
                default:
                    throw new ArgumentException("Unrecognized architecuter of given OS string");
            }

            if (count >= 2 && tokens[1].Length > 0)
            {
                // int.Parse throws FormatException on non-numeric text.
                this.MajorVer = int.Parse(tokens[1]);
            }

            if (count >= 3 && tokens[2].Length > 0)
            {
                this.MinorVer = int.Parse(tokens[2]);
            }

            if (count >= 4 && tokens[3].Length > 0)
            {
                // Base 16 accepts an optional 0x prefix, so "0x3" gives 3 and "10" gives 16.
                this.ProductType = Convert.ToInt32(tokens[3], 16);
            }

            if (count >= 5 && tokens[4].Length > 0)
            {
                this.SuiteMask = Convert.ToInt32(tokens[4], 16);
            }
        }

        // C# port of GetVersionEx
        [StructLayout(LayoutKind.Sequential)]
        struct OSVERSIONINFOEX
        {
            /// <summary>
            /// Must hold the marshaled struct size before the call, since the API reads it to learn
            /// which structure it was given.
            /// </summary>
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            /// <summary>
            /// With no CharSet on the DllImport the default is ANSI, so the call binds to
            /// GetVersionExA and this field is marshaled as a fixed inline buffer of 128
            /// characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        [DllImport("kernel32.dll")]
        private static extern Boolean GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        // Construct OSInfo with current OS
        public static OSInfo GetCurrentOSInfo()
        {
            // Arch is left null; versions come from Environment.OSVersion, while product type and
            // suite mask come from GetVersionEx.
            OSInfo currentOSInfo = new OSInfo();

            currentOSInfo.MajorVer = Environment.OSVersion.Version.Major;
            currentOSInfo.MinorVer = Environment.OSVersion.Version.Minor;

            var os = new OSVERSIONINFOEX();
            os.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            GetVersionEx(ref os);

            currentOSInfo.ProductType = os.wProductType;
            currentOSInfo.SuiteMask = os.wSuiteMask;

            return currentOSInfo;
        }

        // Board and OS combinations supported by MUPs
        private static List<OSInfo> allMupSystems;
        /// <summary>
        /// Built on the first call and cached in the static field, so later calls return the same
        /// list: x86 and amd64 with product type 1 for 6.1, 6.2, 6.3 and 10.0, plus amd64 with
        /// product type 3 for 6.1 through 6.3, eleven entries, none with a suite mask.
        /// </summary>
        public static IEnumerable<OSInfo> GetAllMUPSystems()
        {
            if (allMupSystems == null)
            {
                allMupSystems = new List<OSInfo>();

                allMupSystems.Add(new OSInfo("NTx86.6.1.1"));
                allMupSystems.Add(new OSInfo("NTamd64.6.1.1"));

                allMupSystems.Add(new OSInfo("NTx86.6.2.1"));
                allMupSystems.Add(new OSInfo("NTamd64.6.2.1"));

                allMupSystems.Add(new OSInfo("NTx86.6.3.1"));
                allMupSystems.Add(new OSInfo("NTamd64.6.3.1"));
                allMupSystems.Add(new OSInfo("NTx86.10.0.1"));
                allMupSystems.Add(new OSInfo("NTamd64.10.0.1"));

                allMupSystems.Add(new OSInfo("NTamd64.6.1.3"));
                allMupSystems.Add(new OSInfo("NTamd64.6.2.3"));
                allMupSystems.Add(new OSInfo("NTamd64.6.3.3"));
            }


            return allMupSystems;
        }

        public string MUPName
        {
            get
            {
                string name = "Unknown";
                // Versions combine as MajorVer*100+MinorVer, so 6.1 gives 601; a null field makes
                // the sum null, which matches no branch and leaves "Unknown". Product type null or
                // 1 picks the first name, any other value the second; 501 ignores product type.
                if (MajorVer * 100 + MinorVer == 501)
                {
                    name = "XP";
                }
                else if (MajorVer * 100 + MinorVer == 502)
                {
                    name = (!ProductType.HasValue || ProductType == 1) ? "XP" : "W2K3";
                }
                else if (MajorVer * 100 + MinorVer == 600)
                {
                    name = (!ProductType.HasValue || ProductType == 1) ? "Vista" : "W2K8";
                }
                else if (MajorVer * 100 + MinorVer == 601)
                {
                    name = (!ProductType.HasValue || ProductType == 1) ? "Windows7" : "W2K8R2";
                }
                else if (MajorVer * 100 + MinorVer == 602)
                {
                    name = (!ProductType.HasValue || ProductType == 1) ? "Windows8" : "W2K12";
                }
                else if (MajorVer * 100 + MinorVer == 603)
                {
                    name = (!ProductType.HasValue || ProductType == 1) ? "Windows8.1" : "W2K12R2";
                }
                else if (MajorVer * 100 + MinorVer == 1000)
                {
                    name = (!ProductType.HasValue || ProductType == 1) ? "Windows10" : "Next";
                }

                return name;
            }
        }

        public string MUPArch
        {
            get
            {
                string arch = "Unknown";

                // A null Arch falls to the default branch.
                switch (this.Arch)
                {
                    case OSArchitecture.x86:
                        arch = "x86";
                        break;
                    case OSArchitecture.amd64:
                        arch = "x64";
                        break;
                    case OSArchitecture.ia64:
                        arch = "ia64";
                        break;
                    default:
                        arch = "Unknown";
                        break;
                }

                return arch;
            }
        }


        public override string ToString()
        {
            //e.g. NTamd64.6.2.1

            StringBuilder sb = new StringBuilder();
            // Counts field positions already written, so a later field pads the skipped ones with
            // empty positions; amd64, major 6, product type 3 and no minor print NTamd64.6..0x3,
            // which the string constructor reads back the same.
            int storedValues = 0;

            sb.Append("NT");

            if (this.Arch.HasValue)
            {
                sb.Append(this.Arch.ToString());
            }

            if (this.MajorVer.HasValue)
            {
                storedValues = 1;
                sb.Append(".").Append(MajorVer);
            }

            if (this.MinorVer.HasValue)
            {
                for (; storedValues < 2; ++storedValues)
                { sb.Append("."); } // Comatibility String allows empty fields
                sb.Append(MinorVer);
            }

            if (this.ProductType.HasValue)
            {
                for (; storedValues < 3; ++storedValues)
                { sb.Append("."); }
                // Lowercase hex with a 0x prefix, matching the constructor's base-16 parse.
                sb.Append(String.Format("0x{0:x}", ProductType));
            }

            if (this.SuiteMask.HasValue)
            {
                for (; storedValues < 4; ++storedValues)
                { sb.Append("."); }
                sb.Append(String.Format("0x{0:x}", SuiteMask));
            }

            return sb.ToString();
        }

        public string ToMUPString()
        {
            // Product type may be null, which MUPName treats like 1; amd64 6.1 with product type 1
            // gives Windows7-x64, with 3 gives W2K8R2-x64.
            if (!this.Arch.HasValue || !this.MajorVer.HasValue || !this.MinorVer.HasValue)
            {
                throw new Exception("Not enough details to generate MUP OS name.");
            }
            string derivedName = this.MUPName + "-" + this.MUPArch;
            return derivedName;
        }

        // Returns if current OSInfo is a subset of other OSInfo along with current OSInfo's specific attribute information
        public bool isSubset(OSInfo other)
        {

            // A field this leaves null matches anything, and a field it sets must equal other's,
            // so the result is true when this covers other: NT.6 against NTx86.6.1 is true, the
            // reverse is false.
            if (!this.Arch.HasValue || this.Arch == other.Arch)
            {
                if (!this.MajorVer.HasValue || this.MajorVer == other.MajorVer)
                {
                    if (!this.MinorVer.HasValue || this.MinorVer == other.MinorVer)
                    {
                        if (!this.ProductType.HasValue || this.ProductType == other.ProductType)
                        {
                            if (!this.SuiteMask.HasValue || this.SuiteMask == other.SuiteMask)
                            { return true; }
                        }
                    }
                }
            }

            return false;
        }

        // Special - to check compatibility - does not do a destructive match like subset.
        // Use this only to check if 'this' supports or is compatible with incoming arch
        public bool isCompatible(OSInfo fullOSInfo)
        {
            // Suite mask is neither required here nor compared below.
            bool isCompatible = true;
            if (!fullOSInfo.Arch.HasValue ||
                !fullOSInfo.MajorVer.HasValue ||
                !fullOSInfo.MinorVer.HasValue ||
                !fullOSInfo.ProductType.HasValue)
            {
                throw new ArgumentException("Provided OSInfo is not complete.");
            }

            // Versions in this act as minimums: rejected when this's major is higher, or majors
            // are equal and this's minor is higher; a null major skips the minor check. Arch and
            // product type must match only where this sets them, so NTamd64.6.1 accepts amd64 6.2
            // with any product type and rejects amd64 6.0.
            if (this.Arch.HasValue && (this.Arch != fullOSInfo.Arch))
            {
                isCompatible = false;
            }
            else if ((this.MajorVer.HasValue) && (this.MajorVer > fullOSInfo.MajorVer))
            {
                isCompatible = false;
            }
            else if ((this.MajorVer.HasValue == fullOSInfo.MajorVer.HasValue) && (this.MajorVer == fullOSInfo.MajorVer) &&
                     (this.MinorVer.HasValue) && (this.MinorVer > fullOSInfo.MinorVer))
            {
                isCompatible = false;
            }
            else if (this.ProductType.HasValue && (this.ProductType != fullOSInfo.ProductType))
            {
                isCompatible = false;
            }

            return isCompatible;
        }

        // Returns true if 'other' specifies higher versions than 'this', or, with equal versions,
        // specifies Arch, ProductType or SuiteMask where 'this' leaves them open.
        public bool isMoreSpecific(OSInfo other)
        {
            // Fields are checked in order (major, minor, then arch, product type, suite mask) and
            // the first difference decides. For the last three only presence counts, so NTx86.6.1
            // and NTamd64.6.1 are neither more specific than the other.
            bool isBetter = false;
            bool isSame = true;

            // Other comes first, so 1 means other is higher or only other is set; NT.6.2 beats
            // NT.6.1, and NT.6.1 beats NT.6.
            int majorVerCompare = compareVersion(other.MajorVer, this.MajorVer);
            int minorVerCompare = compareVersion(other.MinorVer, this.MinorVer);

            // Compare Major and Minor Versions
            if (majorVerCompare == 1)
            {
                isBetter = true;
                isSame = false;
            }
            else if (majorVerCompare == 0)
            {
                if (minorVerCompare == 1)
                {
                    isBetter = true;
                    isSame = false;
                }
                else if (minorVerCompare == 0)
                {
                    isBetter = false;
                    isSame = true;
                }
                else
                {
                    isBetter = false;
                    isSame = false;
                }
            }
            else if (majorVerCompare == -1)
            {
                isBetter = false;
                isSame = false;
            }

            // If current and other are still not quite different, descriminate by Architecture.
            if ((isSame) && (compareDiscreteValues(other.Arch, this.Arch) == 1))
            {
                isBetter = true;
                isSame = false;
            }
            else if ((isSame) && (compareDiscreteValues(other.Arch, this.Arch) == 0))
            {
                isBetter = false;
                isSame = true;
            }
            else if (isSame)
            {
                isBetter = false;
                isSame = false;
            }

            // If current and other are still not quite different, descriminate by ProductType
            if ((isSame) && (compareDiscreteValues(other.ProductType, this.ProductType) == 1))
            {
                isBetter = true;
                isSame = false;
            }
            else if ((isSame) && (compareDiscreteValues(other.ProductType, this.ProductType) == 0))
            {
                isBetter = false;
                isSame = true;
            }
            else if (isSame)
            {
                isBetter = false;
                isSame = false;
            }

            // If current and other are still not quite different, descriminate by SuiteMask
            if ((isSame) && (compareDiscreteValues(other.SuiteMask, this.SuiteMask) == 1))
            {
                isBetter = true;
                isSame = false;
            }
            else if ((isSame) && (compareDiscreteValues(other.SuiteMask, this.SuiteMask) == 0))
            {
                isBetter = false;
                isSame = true;
            }
            else if (isSame)
            {
                isBetter = false;
                isSame = false;
            }


            return isBetter;
        }

        /// <summary>
        /// Compares all five fields as nullables; a null or non-OSInfo argument fails the is test
        /// and gives false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            //Check for null and type.
            if (!(obj is OSInfo))
            {
                return false;
            }
            else
            {

                OSInfo osObj = obj as OSInfo;

                return (this.Arch == osObj.Arch &&
                        this.MajorVer == osObj.MajorVer &&
                        this.MinorVer == osObj.MinorVer &&
                        this.ProductType == osObj.ProductType &&
                        this.SuiteMask == osObj.SuiteMask);
            }
        }

        public override int GetHashCode()
        {
            // Shift binds looser than addition, so this is ((Major<<8)+Minor)<<8 plus product
            // type, with nulls as 0; 6.1 with product type 1 gives 393473. Leaving out Arch and
            // SuiteMask still gives equal objects equal hashes.
            return (((this.MajorVer.HasValue ? this.MajorVer.Value : 0) << 8) + (this.MinorVer.HasValue ? this.MinorVer.Value : 0) << 8) + (this.ProductType.HasValue ? this.ProductType.Value : 0);
        }

        public static Boolean operator ==(OSInfo lhs , OSInfo rhs)
        {
            // Checked by reference, since lhs == null here would call this operator again; the !=
            // null tests in OSInfoSet rely on this branch.
            if (Object.ReferenceEquals(lhs, null))
            {
                return Object.ReferenceEquals(rhs, null);
            }

            return lhs.Equals(rhs);
        }

        public static Boolean operator !=(OSInfo lhs, OSInfo rhs)
        {
            if (Object.ReferenceEquals(lhs, null))
            {
                return !Object.ReferenceEquals(rhs, null);
            }

            return !lhs.Equals(rhs);
        }


        // Boards specify strictly lower versions to support lower OSes and number might be different, still able to support same architectures
        private int compareVersion(int? v1, int? v2)
        {
            // A set value ranks above a null one; two nulls compare equal.
            if (v1.HasValue)
            {
                if (v2.HasValue)
                {
                    if (v1 > v2)
                    { return 1; }
                    else if (v1 < v2)
                    { return -1; }
                    else
                    { return 0; }
                }
                else
                { return 1; }
            }
            else
            {
                if (v2.HasValue)
                { return -1; }
                else
                { return 0; }
            }
        }

        // Board must specify same values for Architecture, ProductType and Suite values
        private int compareDiscreteValues<T>(T v1, T v2)
        {
            // Compares presence only: 1 when just v1 is set, -1 when just v2 is, otherwise 0, even
            // for two different set values.
            if (v1 != null && v2 == null)
            { return 1; }
            else if (v1 == null && v2 != null)
            { return -1; }
            else
            { return 0; }
        }

        #region IXmlSerializable members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // Moves onto the element so the named attribute lookups below read its attributes.
            reader.MoveToContent();

            if (reader["Arch"] != null)
            { this.Arch = (OSArchitecture)Enum.Parse(typeof(OSArchitecture), reader["Arch"], true); }

            if (reader["MajorVer"] != null)
            { this.MajorVer = int.Parse(reader["MajorVer"]); }

            if (reader["MinorVer"] != null)
            { this.MinorVer = int.Parse(reader["MinorVer"]); }

            if (reader["ProductType"] != null)
            { this.ProductType = int.Parse(reader["ProductType"]); }

            if (reader["SuiteMask"] != null)
            { this.SuiteMask = int.Parse(reader["SuiteMask"]); }

            // Consumes the start tag, and all of a self-closing element, so the serializer resumes
            // at the next node.
            reader.ReadStartElement();
        }

        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            // Only set fields become attributes, so a null field reads back as null through
            // ReadXml.
            if (this.Arch != null)
            { writer.WriteAttributeString("Arch", this.Arch.Value.ToString()); }

            if (this.MajorVer != null)
            { writer.WriteAttributeString("MajorVer", this.MajorVer.Value.ToString()); }

            if (this.MinorVer != null)
            { writer.WriteAttributeString("MinorVer", this.MinorVer.Value.ToString()); }

            if (this.ProductType != null)
            { writer.WriteAttributeString("ProductType", this.ProductType.Value.ToString()); }

            if (this.SuiteMask != null)
            { writer.WriteAttributeString("SuiteMask", this.SuiteMask.Value.ToString()); }
        }
        #endregion

        /// <summary>
        /// A null field leaves that property unconstrained in isSubset, isCompatible and OSInfoSet.
        /// </summary>
        public OSArchitecture? Arch;
        public Int32? MajorVer;
        public Int32? MinorVer;
        public Int32? ProductType;
        public Int32? SuiteMask;



    }// End of class OSInfo
}
