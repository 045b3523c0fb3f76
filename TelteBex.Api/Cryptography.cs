using System;
using System.Security.Cryptography;
using System.Text;

namespace TelteBex.Api
{
    public static class Cryptography
    {
        /// <summary>
        /// MD5 摘要（十六进制），upper 为大写，length 取前几位（16 时取中间 16 位）
        /// </summary>
        public static string Md5Encrypt(string value, bool upper, int length = 32)
        {
            var hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty)));
            var result = length == 16 ? hash.Substring(8, 16) : hash;
            return upper ? result : result.ToLowerInvariant();
        }
    }
}
