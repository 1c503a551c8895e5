/*
 * Checks how the settings reader fills its static flags from settings.xml, and that the
 * assembly-resolution hook leaves a named assembly alone. The flags are read only once, so every
 * settings test goes through Load, which reruns the initializer against a throwaway folder holding
 * just that test's file.
 */
using System;
using System.IO;
using ExcelDna.Loader;
using TalmeVio.Reflection;
using Xunit;

public class LoaderTests
{
    // TalmeVioProperties reads settings.xml once, in its static constructor: point Mono's
    // ApplicationData (XDG_CONFIG_HOME) at a fresh folder, then run the initializer again.
    static void Load(string settingsXml)
    {
        string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string folder = Path.Combine(home, "TalmeVio Ltd", "TalmeVio Excel Edition");
        Directory.CreateDirectory(folder);
        if (settingsXml != null)
        {
            File.WriteAllText(Path.Combine(folder, "settings.xml"), settingsXml);
        }
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        typeof(TalmeVioProperties).TypeInitializer.Invoke(null, null);
        // The folder can go at once, because the values are already held in the static properties.
        Directory.Delete(home, true);
    }

    [Fact]
    public void Settings_ReadsTheElementAfterRegisterTM1Functions()
    {
        Load("<settings><registerTM1Functions>0</registerTM1Functions><formulaoptions useXL3LookupLegacyByDefault=\"1\"/></settings>");
        Assert.False(TalmeVioProperties.RegisterTM1Functions);
        Assert.True(TalmeVioProperties.UseXL3LookupLegacyByDefault);
    }

    [Fact]
    public void Settings_MissingFileLeavesTheDefaults()
    {
        Load(null);
        Assert.True(TalmeVioProperties.RegisterTM1Functions);
        Assert.False(TalmeVioProperties.UseXL3LookupLegacyByDefault);
    }

    [Fact]
    public void Settings_MalformedFileKeepsWhatWasReadBeforeTheFault()
    {
        // The mismatched </y> stops the read: the first element keeps its 0 and the later
        // attribute never applies. No exception escapes the initializer, or Invoke would fail the
        // test.
        Load("<settings><registerTM1Functions>0</registerTM1Functions><x></y><formulaoptions useXL3LookupLegacyByDefault=\"1\"/></settings>");
        Assert.False(TalmeVioProperties.RegisterTM1Functions);
        Assert.False(TalmeVioProperties.UseXL3LookupLegacyByDefault);
    }

    [Fact]
    public void NugetRedirects_DoesNotIgnoreAnAssembly()
    {
        Assert.False(NugetRedirects.IgnoreAssemblyResolution(new ResolveEventArgs("Newtonsoft.Json, Version=13.0.0.0")));
    }
}
