/*
 * Turns identifier text into Guids. GetGuidIdentifier hashes the UTF-8 bytes with SHA-1 and keeps
 * the first 16 of the 20 hash bytes, the length a Guid needs, so the same text always gives the
 * same Guid. GetGuid parses text that is already a Guid. Empty or unparsable text maps to the Guid
 * of "EmptyId", so all such identifiers share one Guid.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DevExpress.Notifications.Client.VisualStudio {
    public static class NotificationIdentifierUtil {
        const string StrEmptyIdIdentifier = "EmptyId";
        public static Guid GetGuidIdentifier(string str) {
            byte[] mbytes = Encoding.UTF8.GetBytes(str);  
            byte[] result;
            using (SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider()) {
                result = sha.ComputeHash(mbytes);
            }
            Array.Resize(ref result, 16);
            return new Guid(result);
        }
        public static string GetGuidIdentifierString(string str) {
            return GetGuidIdentifier(str).ToString();
        }
        public static Guid GetGuid(string identifier) {
            if(string.IsNullOrEmpty(identifier)) {
                return GetGuidIdentifier(StrEmptyIdIdentifier);
            }
            Guid guidValue;
            if(Guid.TryParse(identifier, out guidValue)) {
                return guidValue;
            }
            return GetGuidIdentifier(StrEmptyIdIdentifier);
        }
    }
}
