/*
 * Tests BrisaZo's Functions with xUnit against the live registry, environment variables and
 * temporary folders. Each test changes registry values only through Set, which queues an undo in
 * restore, and the per-test Dispose runs those undos newest first. Keys that Set had to create are
 * deleted by the shared CreatedKeys fixture, and only after the whole class has run. The WMI
 * answers for GetBrand come from files in a folder named by WMI_STUB_DIR: one file per WMI class,
 * holding Property=Value lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using BrisaZo;
using BrisaZo.ENUM;
using Microsoft.Win32;
using Xunit;

// Deletes, after the last test, the registry keys that the tests created, the newest first. Not
// sooner: Mono keeps a cache for each key that Functions leaves open when a read throws, and
// would not make a deleted key again.
public class CreatedKeys : IDisposable
{
    /// <summary>
    /// Set inserts each delete at index 0, so the list runs newest first.
    /// </summary>
    public readonly List<Action> Deletes = new List<Action>();

    public void Dispose()
    {
        // xUnit disposes a class fixture once, after the last test of FunctionsTests, so the
        // deletes run only then.
        Deletes.ForEach(delete => delete());
    }
}

public class FunctionsTests : IClassFixture<CreatedKeys>, IDisposable
{
    // The paths as Functions writes them: Mono keeps one cache a path, and Functions leaves a key
    // open when a read throws, so a value set under another spelling would not be seen.
    const string TouchSuite = @"SOFTWARE\OEM\TouchSuite\";
    const string Metadata = @"SOFTWARE\OEM\Metadata\";
    /// <summary>
    /// xUnit builds a new FunctionsTests for each test, so this list holds the undos of a single
    /// test.
    /// </summary>
    readonly List<Action> restore = new List<Action>();
    readonly CreatedKeys created;

    public FunctionsTests(CreatedKeys created)
    {
        this.created = created;
    }

    // Sets a registry value for one test (null removes it); Dispose puts back what stood there
    // before.
    void Set(RegistryKey hive, string path, string name, object value)
    {
        // The path is checked one prefix at a time, shortest first. CreateSubKey will make the
        // first missing prefix and everything below it, so deleting that one tree removes all it
        // made, and the loop can stop there. Example: TouchSuite splits into SOFTWARE, OEM,
        // TouchSuite and an empty part. If SOFTWARE\OEM is missing, only SOFTWARE\OEM's tree is
        // queued.
        string[] parts = path.Split('\\');
        for (int i = 1; i <= parts.Length; i++)
        {
            string prefix = string.Join("\\", parts, 0, i);
            using (RegistryKey existing = hive.OpenSubKey(prefix))
            {
                if (existing == null)
                {
                    created.Deletes.Insert(0, () => hive.DeleteSubKeyTree(prefix));
                    break;
                }
            }
        }
        using (RegistryKey key = hive.CreateSubKey(path))
        {
            // The value is read before the change; null means there was none, and the undo then
            // deletes it instead of writing it back.
            object old = key.GetValue(name);
            restore.Add(() =>
            {
                using (RegistryKey k = hive.OpenSubKey(path, true))
                {
                    if (old == null) k.DeleteValue(name, false); else k.SetValue(name, old);
                }
            });
            if (value == null) key.DeleteValue(name, false); else key.SetValue(name, value);
        }
    }

    public void Dispose()
    {
        // Reversing makes repeated Sets of one value unwind to the first old value. GetDpiRate
        // sets AppliedDPI three times, and the last undo to run puts back what stood there before
        // the test.
        restore.Reverse();
        restore.ForEach(undo => undo());
    }

    [Fact]
    public void WriteRegThenReadRegInBothHives()
    {
        // The same checks run in HKLM with REG_TYPE.LM and in HKCU with REG_TYPE.USER.
        foreach (var hive in new[] { Tuple.Create(Registry.LocalMachine, REG_TYPE.LM), Tuple.Create(Registry.CurrentUser, REG_TYPE.USER) })
        {
            Set(hive.Item1, @"SOFTWARE\BrisaZoTest", "Name", null);
            Functions.WriteReg(@"SOFTWARE\BrisaZoTest", "Name", "value " + hive.Item2, hive.Item2);
            Assert.Equal("value " + hive.Item2, Functions.ReadReg(@"SOFTWARE\BrisaZoTest", "Name", hive.Item2));
            // A missing value and a missing key are both expected to read as "0", not as null or
            // an exception.
            Assert.Equal("0", Functions.ReadReg(@"SOFTWARE\BrisaZoTest", "Missing", hive.Item2));
            Assert.Equal("0", Functions.ReadReg(@"SOFTWARE\BrisaZoTest\Missing", "Name", hive.Item2));
        }
    }

    [Fact]
    public void GetDpiRateReadsAppliedDpi()
    {
        const string metrics = @"Control Panel\Desktop\WindowMetrics\";
        Set(Registry.CurrentUser, metrics, "AppliedDPI", 120);
        // 120 / 96 = 1.25; a missing or non-numeric AppliedDPI is expected to give 1.0.
        Assert.Equal(1.25, Functions.GetDpiRate());
        Set(Registry.CurrentUser, metrics, "AppliedDPI", null);
        Assert.Equal(1.0, Functions.GetDpiRate());
        Set(Registry.CurrentUser, metrics, "AppliedDPI", "large");
        Assert.Equal(1.0, Functions.GetDpiRate());
    }

    [Fact]
    public void UICultureFoldsTraditionalChineseAndFallsBack()
    {
        // The expected name comes from CultureInfo, so it matches whatever spelling the runtime
        // uses.
        string hant = CultureInfo.GetCultureInfo("zh-Hant").Name;
        foreach (string name in new[] { "zh-TW", "zh-HK", "zh-MO", "zh-CHT" })
        {
            Set(Registry.CurrentUser, TouchSuite, "LanguageOverride", name);
            Assert.Equal(hant, Functions.GetUICulture());
            Assert.Equal(hant, Functions.GetUICultureInfo().Name);
        }
        Set(Registry.CurrentUser, TouchSuite, "LanguageOverride", "fr-FR");
        Assert.Equal("fr-FR", Functions.GetUICulture());
        Assert.Equal("fr-FR", Functions.GetUICultureInfo().Name);
        Set(Registry.CurrentUser, TouchSuite, "LanguageOverride", "no-such-culture");
        Assert.Equal(CultureInfo.CurrentUICulture.Name, Functions.GetUICulture());
        Assert.Equal(CultureInfo.CurrentUICulture.Name, Functions.GetUICultureInfo().Name);
    }

    [Fact]
    public void GetBrandFromRegistryIgnoresCase()
    {
        // The keys differ in case from the enum names, and an unlisted brand is expected to give
        // UNKNOWN.
        var brands = new Dictionary<string, PLATFORM_BRAND>
        {
            { "GateWay", PLATFORM_BRAND.GATEWAY },
            { "PELRAVO Ltd", PLATFORM_BRAND.PELRAVO },
            { "CalmelixBell", PLATFORM_BRAND.CALMELIXBELL },
            { "alRIRio", PLATFORM_BRAND.ALRIRIO },
            { "Contoso", PLATFORM_BRAND.UNKNOWN },
        };
        foreach (var brand in brands)
        {
            Set(Registry.LocalMachine, Metadata, "Brand", brand.Key);
            Assert.Equal(brand.Value, Functions.GetBrand());
        }
    }

    [Fact]
    public void GetBrandAsksWmiWhenTheRegistryHasNone()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string old = Environment.GetEnvironmentVariable("WMI_STUB_DIR");
        Directory.CreateDirectory(folder);
        // This restore is queued before anything changes, so Dispose puts back the variable and
        // removes the folder even if an assert fails.
        restore.Add(() => { Environment.SetEnvironmentVariable("WMI_STUB_DIR", old); Directory.Delete(folder, true); });
        Environment.SetEnvironmentVariable("WMI_STUB_DIR", folder);
        // With no Brand value in the registry, GetBrand has to take the WMI path.
        Set(Registry.LocalMachine, Metadata, "Brand", null);

        // Each tuple is Manufacturer, Vendor and the expected brand. The manufacturer wins when it
        // matches: eMachines gives PELRAVO despite a Gateway vendor. The vendor counts only when
        // the manufacturer is unknown, and when neither matches the result is ALRIRIO, not
        // UNKNOWN.
        var cases = new[]
        {
            Tuple.Create("Alririo", "", PLATFORM_BRAND.ALRIRIO),
            Tuple.Create("GATEWAY Inc.", "", PLATFORM_BRAND.GATEWAY),
            Tuple.Create("eMachines", "Gateway", PLATFORM_BRAND.PELRAVO),
            Tuple.Create("Packard Bell", "", PLATFORM_BRAND.CALMELIXBELL),
            Tuple.Create("Contoso", "Gateway Inc.", PLATFORM_BRAND.GATEWAY),
            Tuple.Create("Contoso", "Packard Bell", PLATFORM_BRAND.CALMELIXBELL),
            Tuple.Create("Contoso", "Contoso", PLATFORM_BRAND.ALRIRIO),
        };
        foreach (var c in cases)
        {
            // The file names are the class names that the searcher takes from the query's "from"
            // clause.
            File.WriteAllText(Path.Combine(folder, "Win32_ComputerSystem"), "Manufacturer=" + c.Item1 + "\n");
            File.WriteAllText(Path.Combine(folder, "Win32_ComputerSystemProduct"), "Vendor=" + c.Item2 + "\n");
            Assert.Equal(c.Item3, Functions.GetBrand());
        }
    }

    [Fact]
    public void DebugKeyTurnsTheLogOnOnlyForOne()
    {
        // The log is expected under the folder named by the "public" variable, at the path built
        // below.
        string old = Environment.GetEnvironmentVariable("public");
        restore.Add(() => { Environment.SetEnvironmentVariable("public", old); Functions.LogEnable = false; });
        foreach (string value in new[] { "1", "true", null })
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string log = Path.Combine(folder, "OEM/SmartTouch/Log/TouchPortal4Log.txt");
            restore.Add(() => { if (Directory.Exists(folder)) Directory.Delete(folder, true); });
            Environment.SetEnvironmentVariable("public", folder);
            Set(Registry.LocalMachine, TouchSuite, "DebugPortal", value);

            // Only "1" turns logging on; "true" or no value leaves the log off and no file
            // written.
            bool on = value == "1";
            Assert.Equal(on, Functions.DebugKey());
            Assert.Equal(on, Functions.LogEnable);
            Functions.LogMessageStatic("First", "one");
            Functions.LogMessageStatic("Second", "two");
            Assert.Equal(on, File.Exists(log));
            if (on)
            {
                string[] lines = File.ReadAllLines(log);
                // The file is expected to hold one header line and one line per message.
                Assert.Equal(3, lines.Length);
                Assert.Equal("[Touch Portal]", lines[0]);
                Assert.EndsWith(")First;one= ", lines[1]);
                Assert.EndsWith(")Second;two= ", lines[2]);
            }
        }
    }

    [Fact]
    public void GetAppIconGivesTheShellIconOrNull()
    {
        // The assembly's own file is used because it surely exists and has a shell icon.
        string file = typeof(Functions).Assembly.Location;
        using (Icon large = Functions.GetAppIcon(file, 0))
        using (Icon small = Functions.GetAppIcon(file, 1))
        {
            // Flag 0 is expected to give a 32x32 icon and flag 1 a 16x16 one; a missing file gives
            // null.
            Assert.Equal(new Size(32, 32), large.ToBitmap().Size);
            Assert.Equal(new Size(16, 16), small.ToBitmap().Size);
        }
        Assert.Null(Functions.GetAppIcon(file + ".missing", 0));
    }

    [Fact]
    public void RoleAndBitnessFollowTheProcess()
    {
        // id -G prints the group ids, and IsAdministrator is expected to be true exactly when
        // group 0 is among them.
        var id = Process.Start(new ProcessStartInfo("id", "-G") { RedirectStandardOutput = true, UseShellExecute = false });
        bool inGroupRoot = id.StandardOutput.ReadToEnd().Split().Contains("0");
        Assert.False(Functions.IsGuest);
        Assert.Equal(inGroupRoot, Functions.IsAdministrator);
        Assert.Equal(Environment.Is64BitProcess, Functions.IsX64System());
    }
}
