/*
 * Checks the registry and version helpers against a real registry and file system. Each test
 * writes the keys or files it needs, calls the helper that should find them, and removes them in a
 * finally block so that later runs start clean. The install-path test passes the path it reads
 * straight to the launcher, which is the order a caller would use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ExcelDna.Integration;
using Microsoft.Win32;
using Xunit;

public class ExcelHelperTests
{
    [Fact]
    public void VersionStrings_FollowTheEnumAndThrowOutsideIt()
    {
        string[] strings = Enum.GetValues(typeof(ExcelVersion)).Cast<ExcelVersion>().Select(ExcelHelper.GetExcelVersionString).ToArray();
        // From 14.0 on, strings come in pairs, so distinct members can share one string; the order
        // follows Enum.GetValues, which sorts by underlying value.
        Assert.Equal(new[] { "9.0", "10.0", "11.0", "12.0", "14.0", "14.0", "15.0", "15.0", "16.0", "16.0" }, strings);
        // Casts just past either end of the enum must throw rather than fall back to some default
        // string.
        Assert.Throws<ArgumentOutOfRangeException>(() => ExcelHelper.GetExcelVersionString((ExcelVersion)10));
        Assert.Throws<ArgumentOutOfRangeException>(() => ExcelHelper.GetExcelVersionString((ExcelVersion)(-1)));
    }

    [Fact]
    public void DisabledItems_OnlyValuesNamingTheAddinAreListedAndRemoved()
    {
        const string path = @"Software\Microsoft\Office\15.0\Excel\Resiliency\DisabledItems";
        using (RegistryKey created = Registry.CurrentUser.CreateSubKey(path))
        {
            // The values hold paths as UTF-16 bytes, and the lookup below passes the name in lower
            // case, so finding only A1 shows that the match ignores case and that the other file
            // name is not a match.
            created.SetValue("A1", Encoding.Unicode.GetBytes(@"C:\AddIns\NetRE.xll"), RegistryValueKind.Binary);
            created.SetValue("B2", Encoding.Unicode.GetBytes(@"C:\AddIns\Other.xll"), RegistryValueKind.Binary);
        }
        try
        {
            // Excel2013x86 must resolve to this 15.0 key under the current user, opened so that
            // the removal on the same key object takes effect.
            using (RegistryKey key = ExcelHelper.GetExcelDisabledItemsRegistryKey(ExcelVersion.Excel2013x86))
            {
                List<string> names = ExcelHelper.GetBinaryValuedKeysWithAddin(key, "netre.xll");
                Assert.Equal(new[] { "A1" }, names);
                ExcelHelper.RemoveValuesFromKey(key, names);
                Assert.Equal(new[] { "B2" }, key.GetValueNames());
            }
        }
        finally
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\15.0");
        }

        // Nothing is created for Excel2000, so the lookup yields null, and both helpers must
        // accept that null: the search returns an empty list and the removal does nothing instead
        // of throwing.
        RegistryKey absent = ExcelHelper.GetExcelDisabledItemsRegistryKey(ExcelVersion.Excel2000);
        Assert.Null(absent);
        Assert.Empty(ExcelHelper.GetBinaryValuedKeysWithAddin(absent, "netre.xll"));
        ExcelHelper.RemoveValuesFromKey(absent, new List<string> { "A1" });
    }

    [Fact]
    public void InstallPath_IsReadAndExcelStartedOnlyWhereItIs()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string empty = Path.Combine(folder, "empty");
        Directory.CreateDirectory(empty);
        // excel.exe comes from the test's working directory, and the copy is expected to leave
        // excel.started beside itself when run.
        File.Copy("excel.exe", Path.Combine(folder, "excel.exe"));
        // The 64-bit view is opened explicitly so that the key lands where the Excel2016x64 lookup
        // reads it.
        RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        using (RegistryKey created = machine.CreateSubKey(@"Software\Microsoft\Office\16.0\Excel\InstallRoot"))
        {
            created.SetValue("Path", folder);
        }
        try
        {
            string installPath = ExcelHelper.GetExcelInstallPath(ExcelVersion.Excel2016x64);
            Assert.Equal(folder, installPath);
            ExcelHelper.LaunchExcel(installPath);
            // Launching in a folder without excel.exe must not throw and must start nothing.
            ExcelHelper.LaunchExcel(empty);
            // This polls up to 100 times at 100 ms, about ten seconds, because the marker may
            // appear after LaunchExcel has returned.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(folder, "excel.started")); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(Path.Combine(folder, "excel.started")));
            Assert.False(File.Exists(Path.Combine(empty, "excel.started")));
            Assert.Null(ExcelHelper.GetExcelInstallPath(ExcelVersion.Excel2000));
        }
        finally
        {
            machine.DeleteSubKeyTree(@"Software\Microsoft\Office\16.0");
            Directory.Delete(folder, true);
        }
    }
}
