using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void CheckModeUnpacksTheBundleOnceUntilTheMarkerIsGone()
    {
        string here = Path.GetDirectoryName(typeof(LauncherTests).Assembly.Location);
        Assembly launcher = Assembly.LoadFrom(Path.Combine(here, "GalaxyLauncher.exe"));
        string digest;
        using (Stream bundle = launcher.GetManifestResourceStream("Galaxy.Runtime.zip"))
        using (SHA256 sha = SHA256.Create())
            digest = string.Concat(sha.ComputeHash(bundle).Select(b => b.ToString("x2")));
        string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        string target = Path.Combine(root, digest), config = Path.Combine(target, "GALAXY AUTH TOOL.exe.config");
        Environment.SetEnvironmentVariable("GALAXY_PACKAGE_VERIFY", "1");
        Environment.SetEnvironmentVariable("GALAXY_PACKAGE_VERIFY_ROOT", root);
        try
        {
            Func<object> main = () => launcher.EntryPoint.Invoke(null, null);
            Assert.Equal(0, main());
            Assert.Equal(new[] { target }, Directory.GetDirectories(root));
            Assert.True(File.Exists(Path.Combine(target, "GALAXY AUTH TOOL.exe")));
            Assert.Equal(digest, File.ReadAllText(Path.Combine(target, ".ready")));

            File.Delete(config);
            Assert.Equal(0, main());
            Assert.False(File.Exists(config));

            File.Delete(Path.Combine(target, ".ready"));
            Assert.Equal(0, main());
            Assert.True(File.Exists(config));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GALAXY_PACKAGE_VERIFY", null);
            Environment.SetEnvironmentVariable("GALAXY_PACKAGE_VERIFY_ROOT", null);
            Directory.Delete(root, true);
        }
    }
}
