/*
 * Reads and edits Excel's per-user and machine registry data for a given ExcelVersion. The enum
 * value is turned into an Office version string, and that string is used to build the registry
 * paths. Disabled add-ins are cleared in three steps: open the writable DisabledItems key, collect
 * the value names whose data mentions the add-in, then delete those values through the same key.
 * Excel's install folder is read from HKLM in the 32- or 64-bit registry view, and LaunchExcel
 * starts excel.exe from that folder.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ExcelDna.Integration
{
    internal static class ExcelHelper
    {
        /// <summary>
        /// This array is indexed by the ExcelVersion ordinal, so its order must match the enum, and
        /// each x86/x64 pair shares one string; for example, Excel2013x64 is 7, which gives "15.0".
        /// </summary>
        private static readonly string[] _excelVersionStrings = new string[]
            {"9.0" , "10.0", "11.0", "12.0", "14.0", "14.0", "15.0", "15.0", "16.0", "16.0"};

        public static string GetExcelVersionString(ExcelVersion version)
        {
            if (version >= ExcelVersion.Excel2000 && version <= ExcelVersion.Excel2016x64)
            {
                return _excelVersionStrings[(int)version];
            }
            throw new ArgumentOutOfRangeException("version");
        }


        public static RegistryKey GetExcelDisabledItemsRegistryKey(ExcelVersion version)
        {
            // The key is opened writable so RemoveValuesFromKey can delete from it; the result is
            // null if the key does not exist, and the caller owns and disposes it.
            return Registry.CurrentUser.OpenSubKey(GetExcelDisabledItemsRegistryKeyPath(version), true);
        }

        private static string GetExcelDisabledItemsRegistryKeyPath(ExcelVersion version)
        {
            return string.Format("Software\\Microsoft\\Office\\{0}\\Excel\\Resiliency\\DisabledItems", GetExcelVersionString(version));
        }

        /// <summary>
        /// The result is empty when the key is null or when no value matches.
        /// </summary>
        public static List<string> GetBinaryValuedKeysWithAddin(RegistryKey key, string addinName)
        {
            List<string> list = new List<string>();
            if (key != null)
            {
                string[] valueNames = key.GetValueNames();
                foreach (string valueName in valueNames)
                {
                    byte[] buf = key.GetValue(valueName) as byte[];
                    // The value bytes are decoded as UTF-16 text and searched case-insensitively,
                    // so a match anywhere inside a longer stored path counts.
                    if (System.Text.Encoding.Unicode.GetString(buf).IndexOf(addinName, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        list.Add(valueName);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// A null key is skipped, which lets the null result of GetExcelDisabledItemsRegistryKey
        /// pass straight through.
        /// </summary>
        public static void RemoveValuesFromKey(RegistryKey key, List<string> valueNames)
        {
            if (key == null)
            {
                return;
            }
            foreach (string name in valueNames)
            {
                key.DeleteValue(name);
            }
        }

        // Finds the Excel install path from the registry
        // 32-bit versions: "InstallRoot" key under HKLM-32 view
        // Excel2010x64...: "InstallRoot" key under HKLM-64 view            
        public static string GetExcelInstallPath(ExcelVersion version)
        {
            RegistryView registryView;

            switch (version)
            {
                case ExcelVersion.Excel2000:
                case ExcelVersion.ExcelXP:
                case ExcelVersion.Excel2003:
                case ExcelVersion.Excel2007:
                case ExcelVersion.Excel2010x86:
                case ExcelVersion.Excel2013x86:
                case ExcelVersion.Excel2016x86:
                    registryView = RegistryView.Registry32;
                    break;
                case ExcelVersion.Excel2010x64:
                case ExcelVersion.Excel2013x64:
                case ExcelVersion.Excel2016x64:
                    registryView = RegistryView.Registry64;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("version");
            }

            // A 64-bit registry view cannot be read on a 32-bit OS, so x64 versions report no
            // install path there.
            if (registryView == RegistryView.Registry64 && !Environment.Is64BitOperatingSystem)
            {
                return null;
            }

            string keyPath = string.Format(@"Software\Microsoft\Office\{0}\Excel\InstallRoot",
                GetExcelVersionString(version));
            using (RegistryKey baseKey =
                   RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            {
                if (baseKey == null)
                {
                    return null;
                }

                using (var subKey = baseKey.OpenSubKey(keyPath))
                {
                    if (subKey == null)
                    {
                        return null;
                    }

                    // The result is null when the Path value is absent or is not a string.
                    return subKey.GetValue("Path", null) as string;
                }
            }
        }

        public static void LaunchExcel(string excelInstallPath)
        {
            // The install path is treated as the folder that holds excel.exe.
            string excelPath = Path.Combine(excelInstallPath, "excel.exe");
            // Check that it exists - the path might have changed or Excel was loaded from unusual location
            if (File.Exists(excelPath))
            {
                Process.Start(excelPath);
            }
        }
    }
}
