// Stand-in for the SevenZipNET library (outside code that no registry serves): it hands on to SharpCompress.
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;

namespace SevenZipNET
{
    /// <summary>
    /// Stand-in for the SevenZipNET library (outside code, not served by a registry), which runs 7za.exe:
    /// the one call the program makes, SevenZipExtractor(archive).ExtractAll(...), hands on to the
    /// SharpCompress package, which reads 7z archives.
    /// </summary>
    public class SevenZipExtractor
    {
        private readonly string _archive;

        public SevenZipExtractor(string archive)
        {
            _archive = archive;
        }

        /// <summary>Extracts every file to <paramref name="destination"/>, which is created if missing.</summary>
        public void ExtractAll(string destination, bool overwrite = false, bool keepStructure = true)
        {
            Directory.CreateDirectory(destination);
            using (var archive = SevenZipArchive.Open(_archive, null))
            {
                foreach (var entry in archive.Entries)
                {
                    if (!entry.IsDirectory)
                    {
                        entry.WriteToDirectory(destination, new ExtractionOptions { ExtractFullPath = keepStructure, Overwrite = overwrite });
                    }
                }
            }
        }
    }
}
