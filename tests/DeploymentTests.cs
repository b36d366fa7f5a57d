/*
 * Checks the Intel.Deployment library through its public surface. ConfigFile is loaded from
 * sample.xml in the working directory, saved to a temporary folder and loaded again. The OSInfo
 * tests parse target strings and check how they print back, map to MUP names, match, compare and
 * merge in OSInfoSet.
 */
using System;
using System.IO;
using System.Linq;
using Intel.Deployment;
using Xunit;

namespace Tests
{
    public class DeploymentTests
    {
        /// <summary>
        /// Turns OS targets into their printed form, so that assertions compare text such as
        /// "NTamd64.6.1" rather than objects.
        /// </summary>
        static string[] Strings(System.Collections.Generic.IEnumerable<OSInfo> osList)
        {
            return osList.Select(os => os.ToString()).ToArray();
        }

        [Fact]
        public void LoadReadsEveryPartOfTheConfig()
        {
            // The relative path resolves against the test run's working directory, so sample.xml
            // must be present there.
            ConfigFile config = ConfigFile.Load("sample.xml");

            Assert.Equal("Sample Driver", config.Properties.Name);
            Assert.Equal("Setup.exe", config.Properties.SetupFileName);
            Assert.Equal(new[] { "sample32.inf", "sample64.inf" }, config.INFList.Select(inf => inf.SourceFile));
            Assert.Equal(new[] { "NTamd64.6.1", "NT.10" }, Strings(config.INFList[1].SupportedOSList));
            Assert.Equal("sample64.sys", config.INFList[1].DriverFiles.Single().SourceFile);
            Assert.Equal(new[] { "NT.6.1" }, Strings(config.CompatibleOSList));
            IIFSwitchDefinition quiet = config.Switches.Single();
            Assert.Equal("/quiet", quiet.Name);
            Assert.False(quiet.HasParameter);
            Assert.Equal("QUIET", quiet.SetVarName);
            Assert.Equal("1", quiet.SetVarValue);
        }

        [Fact]
        public void SaveCreatesTheFolderOverwritesAndLoadsBack()
        {
            // A random folder under the temp path guarantees that "new" does not exist yet, so the
            // first Save has to create it.
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string fileName = Path.Combine(root, "new", "out.xml");
            ConfigFile config = ConfigFile.Load("sample.xml");

            config.Save(fileName);
            // The second Save writes less content to the same path, so any leftover text would
            // show if the file were appended to rather than replaced.
            config.INFList.RemoveAt(0);
            config.Switches.Clear();
            config.Save(fileName);

            // An empty switch list leaves no Switches element in the file at all.
            Assert.DoesNotContain("Switches", File.ReadAllText(fileName));
            ConfigFile loaded = ConfigFile.Load(fileName);
            // After RemoveAt(0), the remaining INF is the file's second one, sample64.inf.
            Assert.Equal(config.INFList[0].SupportedOSList, loaded.INFList.Single().SupportedOSList);
            Assert.Equal(config.Properties.UpgradeCode, loaded.Properties.UpgradeCode);
            Assert.Empty(loaded.Switches);
            Assert.Throws<NullReferenceException>(() => config.Save(null));
            Directory.Delete(root, true);
        }

        [Fact]
        public void OSStringIsParsedAndWrittenBack()
        {
            // The fields read as NT plus architecture, then major, minor and product type; the
            // absent fourth number leaves SuiteMask null.
            OSInfo os = new OSInfo("NTamd64.6.1.1");

            Assert.Equal(OSArchitecture.amd64, os.Arch);
            Assert.Equal(6, os.MajorVer);
            Assert.Equal(1, os.MinorVer);
            Assert.Equal(1, os.ProductType);
            Assert.Null(os.SuiteMask);
            // Product type prints in hex with a 0x prefix, so 1 comes back as "0x1".
            Assert.Equal("NTamd64.6.1.0x1", os.ToString());
        }

        /// <summary>
        /// "x64" is written back as "amd64". Trailing fields are read as hex: "10" prints as "0x10"
        /// and "1f" as "0x1f". Empty fields between dots stay empty, so "NT..2" has a minor version
        /// but no major version.
        /// </summary>
        [Theory]
        [InlineData("NTx64.6.1", "NTamd64.6.1")]
        [InlineData("NT.6.1.10.1f", "NT.6.1.0x10.0x1f")]
        [InlineData("NT..2", "NT..2")]
        [InlineData("NTx86.6...0x10", "NTx86.6...0x10")]
        public void OSStringWritesHexAndKeepsEmptyFields(string osString, string expected)
        {
            Assert.Equal(expected, new OSInfo(osString).ToString());
        }

        [Fact]
        public void UnknownOSPrefixThrows()
        {
            // The "NT" prefix is matched case-sensitively, so lowercase "nt" is rejected.
            Assert.Throws<ArgumentException>(() => new OSInfo("ntamd64.6.1"));
        }

        [Fact]
        public void MUPNameFollowsVersionProductTypeAndArch()
        {
            // At 6.1, product type 1 names Windows7 and product type 3 names W2K8R2. 6.3 maps to
            // Windows8.1 with no product type set. 5.0 gives "Unknown" with the raw "ia64"
            // architecture. A missing architecture or minor version throws.
            Assert.Equal("Windows7-x64", new OSInfo("NTamd64.6.1.1").ToMUPString());
            Assert.Equal("W2K8R2-x64", new OSInfo("NTamd64.6.1.3").ToMUPString());
            Assert.Equal("Windows8.1-x86", new OSInfo("NTx86.6.3").ToMUPString());
            Assert.Equal("Unknown-ia64", new OSInfo("NTia64.5.0").ToMUPString());
            // Assert.Throws<Exception> passes only for an exception of exactly type Exception, not
            // for a subclass.
            Assert.Throws<Exception>(() => new OSInfo("NT.6.1").ToMUPString());
            Assert.Throws<Exception>(() => new OSInfo("NTamd64.6").ToMUPString());
        }

        [Fact]
        public void IsSubsetTreatsUnsetFieldsAsAnyValue()
        {
            OSInfo win7 = new OSInfo("NTamd64.6.1.1");

            // isSubset is true when every field set on the receiver equals the argument's field,
            // and unset fields match anything. So the broad NT.6 accepts win7, win7 does not
            // accept NT.6, and x86 against amd64 fails.
            Assert.True(OSInfo.AnyOS.isSubset(win7));
            Assert.True(new OSInfo("NT.6").isSubset(win7));
            Assert.False(win7.isSubset(new OSInfo("NT.6")));
            Assert.False(new OSInfo("NTx86.6").isSubset(win7));
        }

        [Fact]
        public void IsCompatibleAcceptsLowerVersionsOfTheSameArchAndProductType()
        {
            OSInfo win7 = new OSInfo("NTamd64.6.1.1");

            // isCompatible is true for 6.0 and 5.2 against 6.1, and false for 6.2 and 10, which
            // are higher. It is also false for a differing architecture (x86) or product type (3
            // against 1). AnyOS has no version at all and throws instead of returning false.
            Assert.True(new OSInfo("NT.6.0").isCompatible(win7));
            Assert.True(new OSInfo("NTamd64.5.2.1").isCompatible(win7));
            Assert.False(new OSInfo("NT.6.2").isCompatible(win7));
            Assert.False(new OSInfo("NT.10").isCompatible(win7));
            Assert.False(new OSInfo("NTx86").isCompatible(win7));
            Assert.False(new OSInfo("NT.6.1.3").isCompatible(win7));
            Assert.Throws<ArgumentException>(() => OSInfo.AnyOS.isCompatible(new OSInfo("NTamd64.6.1")));
        }

        [Fact]
        public void IsMoreSpecificWeighsVersionsFirstThenSetFields()
        {
            OSInfo win7 = new OSInfo("NTamd64.6.1");

            // When the argument's version is higher (6.2) the result is true, and when it is lower
            // (6.0) the result is false. For equal versions it is true when the argument has more
            // fields set, and false for x86 against amd64, which have the same count.
            Assert.True(win7.isMoreSpecific(new OSInfo("NT.6.2")));
            Assert.False(win7.isMoreSpecific(new OSInfo("NTamd64.6.0.1")));
            Assert.True(new OSInfo("NT.6.1").isMoreSpecific(win7));
            Assert.True(win7.isMoreSpecific(new OSInfo("NTamd64.6.1.1")));
            Assert.True(win7.isMoreSpecific(new OSInfo("NTamd64.6.1..0x10")));
            Assert.False(win7.isMoreSpecific(new OSInfo("NTx86.6.1")));
        }

        [Fact]
        public void EqualsComparesEveryField()
        {
            OSInfo none = null;

            // "x64" and "amd64" parse to one architecture, so these are equal. An extra suite mask
            // makes two targets differ. Equals with a string is false. Comparing with a null
            // OSInfo variable does not throw.
            Assert.True(new OSInfo("NTx64.6.1.1") == new OSInfo("NTamd64.6.1.1"));
            Assert.False(new OSInfo("NTamd64.6.1.1") == new OSInfo("NTamd64.6.1.1.0x10"));
            Assert.False(new OSInfo("NT.6").Equals("NT.6"));
            Assert.True(new OSInfo("NT.6") != none);
            Assert.True(none == null);
        }

        [Fact]
        public void SetMergesArchitecturesAndKeepsTheBroadestEntry()
        {
            OSInfo x64 = new OSInfo("NTamd64.6.1");
            // The collection initializer calls Add. x86 and amd64 targets at 6.1 merge into the
            // architecture-less "NT.6.1", while the x64 object itself keeps amd64.
            OSInfoSet set = new OSInfoSet { new OSInfo("NTx86.6.1"), x64 };

            Assert.Equal(new[] { "NT.6.1" }, Strings(set));
            Assert.Equal(OSArchitecture.amd64, x64.Arch);

            set.AddRange(new[] { new OSInfo("NTamd64.10.0.1"), new OSInfo("NTamd64.10.0.3"), new OSInfo("NTx86.6.1.1") });
            Assert.Equal(new[] { "NT.6.1", "NTamd64.10.0" }, Strings(set));

            // NT.10 is broader than the stored NTamd64.10.0 and replaces it.
            set.Add(new OSInfo("NT.10"));
            Assert.Equal(new[] { "NT.6.1", "NT.10" }, Strings(set));
            Assert.True(set.Contains(new OSInfo("NTia64.10.0.3")));
            Assert.False(set.Contains(new OSInfo("NT.6.2")));

            // A narrower stored entry is not widened by a target that differs in another field.
            OSInfoSet narrow = new OSInfoSet { new OSInfo("NTx86.6.1.1"), new OSInfo("NTamd64.6.1"), new OSInfo("NTx86.10.0.1"), new OSInfo("NT.10.0.3") };
            Assert.Equal(new[] { "NTx86.6.1.0x1", "NTamd64.6.1", "NTx86.10.0.0x1", "NT.10.0.0x3" }, Strings(narrow));
        }

        [Fact]
        public void MupCompatibleOSListsTheMUPSystemsThatTheSetCovers()
        {
            OSInfoSet set = new OSInfoSet { new OSInfo("NTamd64.6.1"), new OSInfo("NTx86.10.0.1") };

            // The amd64 6.1 entry yields both product types, Windows7 and W2K8R2. The x86 10.0
            // entry with product type 1 yields Windows10-x86.
            Assert.Equal(new[] { "Windows7-x64", "Windows10-x86", "W2K8R2-x64" }, set.GetMupCompatibleOS().Select(os => os.ToMUPString()));
        }

        [Fact]
        public void CurrentOSTakesVersionsFromTheSystemAndProductTypeFromGetVersionEx()
        {
            // The assertions expect a workstation product type (1), a zero suite mask and no
            // architecture on the machine running the tests.
            OSInfo os = OSInfo.GetCurrentOSInfo();

            Assert.Equal(Environment.OSVersion.Version.Major, os.MajorVer);
            Assert.Equal(Environment.OSVersion.Version.Minor, os.MinorVer);
            Assert.Equal(1, os.ProductType);
            Assert.Equal(0, os.SuiteMask);
            Assert.Null(os.Arch);
        }
    }
}
