/*
 * Opens a drawing file in the program the shell associates with it, from a path or from a stream.
 */
using ES.Tools.Core.MVVM;
using CMS.Model;
using System;
using System.Diagnostics;
using System.IO;

namespace CMS.ViewModels.Drawings
{
    public class PreviewViewModel : ViewModel
    {
        /// <summary>
        /// Path-based preview; Stream stays null.
        /// </summary>
        public PreviewViewModel(string fileName, string path)
        {
            FileName = fileName;
            Path = path;
        }

        /// <summary>
        /// Stream-based preview; Path stays null, so StartExternally writes the stream out.
        /// </summary>
        public PreviewViewModel(string fileName, Stream stream)
        {
            FileName = fileName;
            Stream = stream;
        }

        /// <summary>
        /// Returns true only when a process was started for the file. It uses Path if that file
        /// exists, otherwise writes Stream to the temp folder under FileName, overwriting any file
        /// already there.
        /// </summary>
        public bool StartExternally()
        {
            string tempPath;
            if (File.Exists(Path))
            {
                tempPath = Path;
            }
            else
            {
                tempPath = System.IO.Path.Combine(Globals.TempPath, FileName);

                using (FileStream fileStream = File.Create(tempPath))
                {
                    // Rewinds first so the whole stream is copied even if it was read before.
                    Stream.Seek(0, SeekOrigin.Begin);
                    Stream.CopyTo(fileStream);
                }
            }

            if (!File.Exists(tempPath))
            {
                return false;
            }

            // Only the launch is guarded; any failure there, or no process being returned, counts
            // as false.
            try
            {
                return Process.Start(new ProcessStartInfo(tempPath) { UseShellExecute = true }) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string FileName { get; }

        public string Path { get; }

        public Stream Stream { get; }
    }
}
