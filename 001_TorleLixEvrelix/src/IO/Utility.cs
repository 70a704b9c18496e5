using System;
using System.IO;
using System.Security.Cryptography;

namespace TorleLix.Evrelix.IO
{
    ////////////////////////////////////////////////////////////
    // Utility Class
    ////////////////////////////////////////////////////////////
    //
    /// <summary>
    /// Provides methods for streams, byte buffers, files and folders.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Copies exactly count bytes from the current position of the source
        /// to the destination.
        /// </summary>
        /// <exception cref="System.IO.EndOfStreamException">
        /// Thrown when the source ends before count bytes are read.
        /// </exception>
        public static void CopyTo(Stream source, Stream destination, int count)
        {
            byte[] buffer = new byte[System.Math.Min(count, 81920)];

            while (count > 0)
            {
                // Read may return fewer bytes than asked for, so loop until count is reached.
                int read = source.Read(buffer, 0, System.Math.Min(count, buffer.Length));

                if (read < 1)
                {
                    throw new EndOfStreamException();
                }

                destination.Write(buffer, 0, read);
                count -= read;
            }
        }

        /// <summary>
        /// Determines whether the source starts with the bytes of value.
        /// </summary>
        public static bool StartsWith(byte[] source, byte[] value)
        {
            return source.AsSpan().StartsWith(value);
        }

        /// <summary>
        /// Returns the start index of the last occurrence of value in the
        /// source, or -1 when value does not occur.
        /// </summary>
        public static int LastIndexOf(byte[] source, byte[] value)
        {
            return source.AsSpan().LastIndexOf(value);
        }

        /// <summary>
        /// Overwrites a file with random bytes once per pass of the option,
        /// then deletes it.
        /// </summary>
        /// <exception cref="System.IO.IOException">
        /// Thrown when the file cannot be overwritten or deleted.
        /// </exception>
        public static void ShredFile(string file, ShredOption option)
        {
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.None))
                {
                    long length = stream.Length;
                    byte[] buffer = new byte[(int)System.Math.Min(length, 81920)];

                    for (int pass = 0; pass < (int)option; pass++)
                    {
                        stream.Position = 0;

                        for (long written = 0; written < length; written += buffer.Length)
                        {
                            RandomNumberGenerator.Fill(buffer);
                            stream.Write(buffer, 0, (int)System.Math.Min(buffer.Length, length - written));
                        }

                        // Each pass reaches the disk before the next one starts.
                        stream.Flush(true);
                    }
                }

                File.Delete(file);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new IOException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Shreds every file below a folder, then deletes the folder tree.
        /// </summary>
        /// <exception cref="System.IO.IOException">
        /// Thrown when a file or folder cannot be shredded or deleted.
        /// </exception>
        public static void ShredFolder(string folder, ShredOption option)
        {
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                ShredFile(file, option);
            }

            try
            {
                Directory.Delete(folder, true);
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new IOException(exception.Message, exception);
            }
        }
    }
}
