/*
 * Extracts each file entry of an archive into the folder returned by myAPI.GetExeFolder,
 * overwriting files and keeping entry paths. Before each write, IsInsideFolder checks that the
 * entry's resolved path stays under that folder, and an entry that fails aborts the extraction.
 */
using System;
using System.IO;

using SharpCompress.Archives;
using SharpCompress.Archives.Rar;
using SharpCompress.Archives.Zip;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Archives.Tar;

using SharpCompress.Readers;
using SharpCompress.Common;
using SharpCompress;

namespace Update
{
    public class ZipHelper
    {

        public static void ExeAllFile(string FileName)
        {
            using (Stream stream = System.IO.File.OpenRead(FileName))
            {
                // LeaveStreamOpen leaves closing the file stream to the enclosing using block.
                IReader reader = ReaderFactory.Open(stream, new ReaderOptions { LeaveStreamOpen = true });
                while (reader.MoveToNextEntry())
                {
                    if (!reader.Entry.IsDirectory)
                    {
                        Console.WriteLine(reader.Entry.Key);
                        string exeFolder = myAPI.GetExeFolder();
                        // A failing entry throws before it is written, but entries already
                        // extracted stay on disk.
                        if (!IsInsideFolder(exeFolder, reader.Entry.Key))
                        {
                            throw new InvalidDataException("Archive entry points outside the target folder: " + reader.Entry.Key);
                        }
                        reader.WriteEntryToDirectory(exeFolder, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                    }
                }
            }
        }

        private static bool IsInsideFolder(string folder, string entryPath)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a sibling folder such as C:\AppX from passing the
            // prefix check against C:\App.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            // For example, entry ..\x.dll with base C:\App\ resolves to C:\x.dll and fails the
            // prefix test.
            string target = Path.GetFullPath(Path.Combine(baseFull, entryPath));
            return target.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
