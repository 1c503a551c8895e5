/*
 * Reads two loader flags once, from the static constructor. Defaults are set first, then
 * overridden from settings.xml in the roaming application-data folder, under company and product
 * subfolders that are created if absent. The XML is scanned node by node: the formulaoptions
 * element's useXL3LookupLegacyByDefault attribute and the registerTM1Functions element's text set
 * the flags, and only "1" counts as true.
 */
using System;
using System.IO;
using System.Xml;

namespace ExcelDna.Loader
{
    internal static class TalmeVioProperties
    {
        const string CompanyName = "TalmeVio Ltd";
        const string ProductName = "TalmeVio Excel Edition";

        static TalmeVioProperties()
        {
            // Defaults are assigned before loading, so a missing file, an absent element or an
            // exception part way through leaves unset flags at these values.
            InitDefaults();
            LoadSettings();
        }

        internal static Boolean UseXL3LookupLegacyByDefault { get; private set; }
        internal static Boolean RegisterTM1Functions { get; private set; }

        static void InitDefaults()
        {
            UseXL3LookupLegacyByDefault = false;
            RegisterTM1Functions = true;
        }

        static void LoadSettings()
        {
            try
            {
                string path = Path.Combine(GetAppDataPath(false), SettingsFileName);

                if (File.Exists(path))
                {
                    using (XmlReader xmlSettings = XmlReader.Create(path, GetDefaultReadSettings()))
                    {
                        // Positions on the root element. Each Read then moves past it, so the root
                        // itself is never matched, while elements at any depth are matched by
                        // local name alone.
                        xmlSettings.MoveToContent();

                        while (xmlSettings.Read())
                        {
                            if (xmlSettings.NodeType == XmlNodeType.Element)
                            {
                                switch (xmlSettings.LocalName)
                                {
                                    case "formulaoptions":
                                        ReadFormulaOptions(xmlSettings);
                                        break;

                                    case "registerTM1Functions":
                                        // Takes the element's text content, so text of "0" or an
                                        // empty element gives false.
                                        RegisterTM1Functions = IsTrue(xmlSettings.ReadString());
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        static void ReadFormulaOptions(XmlReader reader)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name == "useXL3LookupLegacyByDefault")
                {
                    UseXL3LookupLegacyByDefault = IsTrue(reader.Value);
                }
            }
        }

        /// <summary>
        /// An exact match, so "true", "TRUE" or " 1" all give false.
        /// </summary>
        static Boolean IsTrue(string s) { return s == "1"; }

        static XmlReaderSettings GetDefaultReadSettings()
        {
            return new XmlReaderSettings
                   {
                       IgnoreComments = true,
                       IgnoreProcessingInstructions = true,
                       IgnoreWhitespace = true
                   };
        }

        /// <summary>
        /// Passing false, as LoadSettings does, selects roaming rather than local application data;
        /// each appended folder level is created if missing.
        /// </summary>
        static string GetAppDataPath(bool blnLocalAppData)
        {
            string strApplicationDataPath = Environment.GetFolderPath(blnLocalAppData ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.ApplicationData);
            strApplicationDataPath += @"\" + CompanyName;
            if (!Directory.Exists(strApplicationDataPath))
            {
                Directory.CreateDirectory(strApplicationDataPath);
            }

            strApplicationDataPath += @"\" + ProductName;
            if (!Directory.Exists(strApplicationDataPath))
            {
                Directory.CreateDirectory(strApplicationDataPath);
            }

            return strApplicationDataPath;
        }

        static string SettingsFileName
        {
            get { return "settings.xml"; }
        }
    }
}
