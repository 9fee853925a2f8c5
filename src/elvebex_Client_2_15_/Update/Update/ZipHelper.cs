using System;
using System.IO;

using SharpCompress.Archive;
using SharpCompress.Archive.Rar;
using SharpCompress.Archive.Zip;
using SharpCompress.Archive.SevenZip;
using SharpCompress.Archive.Tar;

using SharpCompress.Reader;
using SharpCompress.Common;
using SharpCompress;
using myAPI;

namespace Update
{
    public class ZipHelper
    {

        public static void ExeAllFile(string FileName)
        {
            using (Stream stream = System.IO.File.OpenRead(FileName))
            {
                IReader reader = ReaderFactory.Open(stream, Options.KeepStreamsOpen);
                while (reader.MoveToNextEntry())
                {
                    if (!reader.Entry.IsDirectory)
                    {
                        Console.WriteLine(reader.Entry.FilePath);
                        string exeFolder = myAPI.myAPI.GetExeFolder();
                        if (!IsInsideFolder(exeFolder, reader.Entry.FilePath))
                        {
                            throw new InvalidDataException("Archive entry points outside the target folder: " + reader.Entry.FilePath);
                        }
                        reader.WriteEntryToDirectory(exeFolder, ExtractOptions.ExtractFullPath | ExtractOptions.Overwrite);
                    }
                }
            }
        }

        private static bool IsInsideFolder(string folder, string entryPath)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(baseFull, entryPath));
            return target.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
