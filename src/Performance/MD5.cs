using System;
using System.Text;

namespace Performance
{
    public static class MD5
    {
        /// <summary>
        /// The MD5 of the string's UTF-8 bytes as 32 lower-case hex digits.
        /// </summary>
        public static string GetMd5String(string source)
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(source));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
