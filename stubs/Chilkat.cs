// Stand-in for Chilkat's Tar component (a licensed library that cannot be had here), with only the
// members the wizard calls. The unlock check always refuses, as no unlock code is held; the
// archive writing itself is done with SharpZipLib.
using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace Chilkat
{
    public class Tar
    {
        private string dirRoot;

        public string WriteFormat { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool AddDirRoot(string dirPath)
        {
            dirRoot = dirPath;
            return Directory.Exists(dirPath);
        }

        /// <summary>Writes the tree given to AddDirRoot, its own folder included, as a gzipped tar.</summary>
        public bool WriteTarGz(string tarPath)
        {
            using (Stream gz = new GZipOutputStream(File.Create(tarPath)))
            using (TarArchive tar = TarArchive.CreateOutputTarArchive(gz))
            {
                tar.RootPath = Path.GetDirectoryName(Path.GetFullPath(dirRoot)).Replace('\\', '/');
                tar.WriteEntry(TarEntry.CreateEntryFromFile(Path.GetFullPath(dirRoot)), true);
            }
            return true;
        }
    }
}
