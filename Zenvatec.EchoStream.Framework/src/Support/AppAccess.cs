/*
 * Holds process-wide permission flags that gate restricted operations. Authorize decrypts and
 * inflates a key through AppStorage.LoadStream into a space-separated list of permission words,
 * and it sets one flag for each word it recognizes. Internal code then calls CheckAuthorization
 * before a gated operation, and Deauthorize clears every flag. The flags are static, so a grant
 * lasts for the life of the process and is shared by all threads and callers.
 */
using System;
using System.IO;
using System.Text;

namespace Zenvatec.EchoStream.Framework.Support {
    // Class
    public sealed class AppAccessException : BasicException {
        public AppAccessException(string msg) : base(msg) { }
    }
    // Static Properties
    public static class AppAccess {
        // Access authorization
        private static bool rawMessage;
        private static bool rawState;
        private static bool repeaterUniqueIds;
        private static bool appStorageIo;
        private static bool gatewayReservedConfig;

        // Properties
        // Is the caller authorized?
        public static bool RawMessage { get { return rawMessage; } }
        public static bool RawState { get { return rawState; } }
        public static bool RepeaterUniqueIds { get { return repeaterUniqueIds; } }
        public static bool AppStorageIo { get { return appStorageIo; } }
        public static bool GatewayReservedConfig { get { return gatewayReservedConfig; } }

        // Authorize the caller by access token
        public static void Authorize(byte[] key) {
            string input = string.Empty;
            MemoryStream data;
            Stream decompressed;
            byte[] content;

            // Any failure while decoding the key is reported as the same AppAccessException, and
            // the inner error is discarded.
            try {
                data = new MemoryStream(key);
                decompressed = AppStorage.LoadStream(data);
                content = new byte[decompressed.Length];
                decompressed.Read(content, 0, (int)decompressed.Length);
                input = Encoding.ASCII.GetString(content);
            }
            catch { throw new AppAccessException("Invalid key!"); }

            // Flags build up across calls, because Authorize does not clear earlier grants unless
            // it meets an unknown word. For example, "raw-msg raw-state" sets two flags. The split
            // is on single spaces, so a doubled or trailing space yields an empty word, which
            // counts as unknown.
            foreach(string access in input.Split(' ')) {
                if( access == "app-storage" ) {
                    appStorageIo = true;
                }
                else if( access == "raw-msg" ) {
                    rawMessage = true;
                }
                else if( access == "raw-state" ) {
                    rawState = true;
                }
                else if( access == "repeater-uids" ) {
                    repeaterUniqueIds = true;
                }
                else if( access == "gw-reserved-cfg" ) {
                    gatewayReservedConfig = true;
                }
                else {
                    // An unknown word revokes every permission, including ones granted by earlier
                    // calls, before the throw.
                    Deauthorize();
                    throw new AppAccessException("Invalid authorization!");
                }
            }
        }

        // Methods
        // Check for specific access, default to false.
        internal static void CheckAuthorization(string access) {
            // Matching is exact and case-sensitive, and an unrecognized access name always reaches
            // the throw.
            if(access == "app-storage" && appStorageIo) { return; }
            if(access == "raw-msg" && rawMessage) { return; }
            if(access == "raw-state" && rawState) { return; }
            if(access == "repeater-uids" && repeaterUniqueIds) { return; }
            if(access == "gw-reserved-cfg" && gatewayReservedConfig) { return; }
            throw new AppAccessException("Insufficient Authorization!");
        }
        public static void Deauthorize() {
            rawMessage = false;
            rawState = false;
            repeaterUniqueIds = false;
            appStorageIo = false;
            gatewayReservedConfig = false;
        }
    }
}
