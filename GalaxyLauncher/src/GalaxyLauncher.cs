/*
 * Unpacks a zip bundle embedded in the assembly into a per-user folder named after the bundle's
 * SHA-256 hash, then starts the executable inside it. Because the folder is keyed by the hash,
 * each distinct bundle is extracted once into its own directory. A ".ready" marker file records a
 * finished extraction, and a named mutex keyed by the same hash serializes launchers that start at
 * the same time. When GALAXY_PACKAGE_VERIFY is "1", extraction can target another root and the
 * method returns without starting anything. Any exception is shown in a message box and gives exit
 * code 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;

internal static class GalaxyLauncher
{
    [STAThread]
    private static int Main()
    {
        try
        {
            // Only the exact string "1" turns on verify mode, and the alternate root is used only
            // if it is also non-blank.
            bool verify = Environment.GetEnvironmentVariable("GALAXY_PACKAGE_VERIFY") == "1";
            string verifyRoot = Environment.GetEnvironmentVariable("GALAXY_PACKAGE_VERIFY_ROOT");
            string root = verify && !string.IsNullOrWhiteSpace(verifyRoot)
                ? Path.GetFullPath(verifyRoot)
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GALAXY AUTH TOOL", "runtime");
            Directory.CreateDirectory(root);

            using (Stream bundle = Assembly.GetExecutingAssembly().GetManifestResourceStream("Galaxy.Runtime.zip"))
            {
                if (bundle == null) { throw new InvalidDataException("Application files are missing."); }
                string digest;
                using (SHA256 sha = SHA256.Create())
                {
                    // Hashing reads the stream to its end, which is why extraction later rewinds
                    // it to position 0. The digest is 64 lowercase hex characters without dashes.
                    digest = BitConverter.ToString(sha.ComputeHash(bundle)).Replace("-", "").ToLowerInvariant();
                }

                string target = Path.Combine(root, digest);
                string marker = Path.Combine(target, ".ready");
                using (Mutex mutex = new Mutex(false, "Local\\GalaxyRuntime_" + digest))
                {
                    // Waits up to three minutes for another launcher holding this bundle's lock,
                    // and fails with a busy message on timeout.
                    if (!mutex.WaitOne(TimeSpan.FromMinutes(3))) { throw new IOException("Application files are busy. Please try again."); }
                    try
                    {
                        // The marker is written only after every entry is copied, so an
                        // interrupted run leaves no marker and the next run extracts again,
                        // overwriting files through FileMode.Create.
                        if (!File.Exists(marker))
                        {
                            Directory.CreateDirectory(target);
                            bundle.Position = 0;
                            // leaveOpen is true so disposing the archive does not close the bundle
                            // stream, which the outer using owns.
                            using (ZipArchive archive = new ZipArchive(bundle, ZipArchiveMode.Read, true))
                            {
                                // The trailing separator keeps a sibling folder such as "<hash>x"
                                // from passing the prefix check. Any entry resolving outside
                                // target, for example "../a.exe", stops extraction.
                                string prefix = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                                foreach (ZipArchiveEntry entry in archive.Entries)
                                {
                                    string destination = Path.GetFullPath(Path.Combine(target, entry.FullName.Replace('/', Path.DirectorySeparatorChar)));
                                    if (!destination.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) { throw new InvalidDataException("Invalid application file path."); }
                                    // An entry with an empty Name is a directory entry, one whose
                                    // path ends in '/'.
                                    if (string.IsNullOrEmpty(entry.Name)) { Directory.CreateDirectory(destination); continue; }
                                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                                    using (Stream input = entry.Open())
                                    using (FileStream output = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None))
                                    {
                                        input.CopyTo(output);
                                    }
                                }
                            }
                            File.WriteAllText(marker, digest);
                        }
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }

                string executable = Path.Combine(target, "GALAXY AUTH TOOL.exe");
                if (!File.Exists(executable)) { throw new FileNotFoundException("Application executable is missing."); }
                // In verify mode the run ends once the executable is confirmed present.
                if (verify) { return 0; }

                ProcessStartInfo startInfo = new ProcessStartInfo(executable);
                startInfo.UseShellExecute = true;
                // The extraction folder becomes the working directory, so relative paths in the
                // started program resolve there.
                startInfo.WorkingDirectory = target;
                Process.Start(startInfo);
                return 0;
            }
        }
        catch (Exception exception)
        {
            MessageBox.Show("Unable to start GALAXY AUTH TOOL. " + exception.Message, "GALAXY AUTH TOOL", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return 1;
        }
    }
}
