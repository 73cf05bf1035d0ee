/*
 * Reads and writes the framework's stored-data format. Bytes are Deflate-compressed and then
 * encrypted with Rijndael, using a key and IV derived by Rfc2898DeriveBytes from inputs fixed in
 * the code. Loading reverses this: it decrypts, then inflates the result into a MemoryStream
 * positioned at 0. The public R-prefixed methods first require the "app-storage" permission from
 * AppAccess and then delegate to the internal versions, which skip that check. The file variants
 * open or create a file and pass it to the stream variants, and each failure is rethrown as
 * StoredDataReadException or StoredDataWriteException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Zenvatec.EchoStream.Framework.Support {
    // Classes
    public abstract class AppStorageException : BasicException {
        public AppStorageException(string msg) : base(msg) { }
    }
    public sealed class StoredDataReadException : AppStorageException {
        public StoredDataReadException(string msg) : base(msg) { }
    }
    public sealed class StoredDataWriteException : AppStorageException {
        public StoredDataWriteException(string msg) : base(msg) { }
    }

    // Static Properties
    public static class AppStorage {
        // Stream
        public static Stream RLoadStream(Stream input) {
            // CheckAuthorization throws AppAccessException unless Authorize has granted
            // "app-storage".
            AppAccess.CheckAuthorization("app-storage");
            return LoadStream(input);
        }
        public static Stream RLoadFile(string path) {
            AppAccess.CheckAuthorization("app-storage");
            return LoadFile(path);
        }
        public static void RSaveStream(Stream output, Stream data) {
            AppAccess.CheckAuthorization("app-storage");
            SaveStream(output, data);
        }
        public static void RSaveFile(string path, Stream data) {
            AppAccess.CheckAuthorization("app-storage");
            SaveFile(path, data);
        }

        // Stream
        internal static Stream LoadStream(Stream input) {
            try {
                // The buffer is sized from input.Length, so input must report a Length. The
                // decrypted bytes are then inflated in blockSize chunks until Read returns 0.
                byte[] content = new byte[input.Length];
                input.Read(content, 0, (int)input.Length);
                MemoryStream encrypted = new MemoryStream(cryptData(content, cryptMode.DECRYPT));
                System.IO.Compression.DeflateStream data = new System.IO.Compression.DeflateStream(encrypted, System.IO.Compression.CompressionMode.Decompress);
                List<byte> decompressed = new List<byte>();
                byte[] block = new byte[blockSize];
                int readBytes = 0, index;
                do {
                    readBytes = data.Read(block, 0, blockSize);
                    for(index=0; index<readBytes; index++) {
                        decompressed.Add(block[index]);
                    }
                } while(readBytes > 0);
                data.Close();
                Stream output = new MemoryStream(decompressed.ToArray());
                // The returned stream starts at position 0, so callers can read it directly.
                output.Seek(0, SeekOrigin.Begin);
                return output;
            }
            catch (Exception ex) { throw new StoredDataReadException("Unable to read from stream! " + ex.ToString()); }
        }
        internal static Stream LoadFile(string path) {
            Stream stream = null, output = null;

            try {
                // Paths that begin with the assembly name are treated as embedded manifest
                // resource names, and any other path is opened from disk. A missing resource gives
                // null, which fails inside LoadStream and is reported as StoredDataReadException.
                if(path.StartsWith(Info.Name)) {    // If your file looks like it's a manifest resource, try it with the Assembly.
                    stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(path);
                }
                else {
                    stream = File.OpenRead(path);
                }
                output = LoadStream(stream);
            }
            catch (Exception ex) { throw new StoredDataReadException("Unable to load the file! " + ex.Message); }
            finally {
                // The source is closed whether or not loading succeeded, and the returned stream
                // is a separate in-memory copy.
                if(stream != null) { stream.Close(); }
            }
            return output;
        }

        // Higher order methods
        internal static void SaveStream(Stream output, Stream data) {
            try {
                // Rewinds data first so the whole stream is saved whatever its position, which
                // means data must be seekable.
                data.Seek(0, SeekOrigin.Begin);
                MemoryStream encrypted = new MemoryStream();
                System.IO.Compression.DeflateStream compressed = new System.IO.Compression.DeflateStream(encrypted, System.IO.Compression.CompressionMode.Compress);
                byte[] block = new byte[blockSize];
                int readBytes;
                do {
                    readBytes = data.Read(block, 0, blockSize);
                    compressed.Write(block, 0, readBytes);
                } while(readBytes > 0);
                // Closing the DeflateStream flushes its final compressed block into encrypted, so
                // encryption has to come after this step or the tail of the data would be lost.
                compressed.Close();
                byte[] content = cryptData(encrypted.ToArray(), cryptMode.ENCRYPT);
                // Writes at output's current position and leaves output open for the caller to
                // close.
                output.Write(content, 0, content.Length);
            }
            catch (Exception ex) { throw new StoredDataWriteException("Unable to write to stream! " + ex.ToString()); }
        }
        internal static void SaveFile(string path, Stream data) {
            FileStream stream = null;

            try {
                // File.Create overwrites any existing file at path.
                stream = File.Create(path);
                SaveStream(stream, data);
            }
            catch (Exception ex) { throw new StoredDataWriteException("Unable to save the file! " + ex.Message); }
            finally {
                if(stream != null) { stream.Close(); }
            }
        }

        // Private, local
        private static byte[] cryptData(byte[] data, cryptMode mode) {
            // 32 bytes give a 256-bit key and 16 bytes give a 128-bit IV. The first 48 derived
            // bytes are split into the key, then the IV.
            int blockSize32 = 32 , blockSize16 = 16;    // Must match: System.Security.Cryptography.Rijndael.KeySizeValue / 8,  System.Security.Cryptography.Rijndael.BlockSizeValue / 8
            byte[] salt = {  // Must be 8 bytes or more.
                0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10
            };
            byte[] verify = {   // Must be 8 bytes or more.
                0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1B, 0x1C, 0x1D, 0x1E, 0x1F, 0x20
            };
            // Encrypt and decrypt derive the same key and IV only because both byte arrays and the
            // iteration count are constant. Changing any of them makes data stored earlier
            // unreadable.
            const int iterations = 1046 - 4;    // Must be the same on both sides, not secure unless greater than 1.
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(salt, verify, iterations);
            System.Security.Cryptography.Rijndael rijndael = System.Security.Cryptography.Rijndael.Create();
            List<byte> bytes = new List<byte>();
            bytes.AddRange(pdb.GetBytes(blockSize32 + blockSize16));
            rijndael.Key = bytes.GetRange(0, blockSize32).ToArray();
            rijndael.IV = bytes.GetRange(blockSize32, blockSize16).ToArray();

            MemoryStream data2 = new MemoryStream();
            System.Security.Cryptography.ICryptoTransform crypto;
            if(mode == cryptMode.ENCRYPT) { crypto = rijndael.CreateEncryptor(); }
            else { crypto = rijndael.CreateDecryptor(); }
            // This is a write-mode CryptoStream over data2. Close flushes the final padded block,
            // so data2.ToArray is complete only after Close.
            System.Security.Cryptography.CryptoStream output = new System.Security.Cryptography.CryptoStream(data2, crypto, System.Security.Cryptography.CryptoStreamMode.Write);

            output.Write(data, 0, data.Length);
            output.Close();
            return data2.ToArray();
        }

        // Enum
        private enum cryptMode { ENCRYPT, DECRYPT }

        // Member Variables
        private static int blockSize = 1024;
    }
}
