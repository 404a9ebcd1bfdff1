/*
 * Turns a Base64 string into bytes, runs them through one AES decryptor built from the class's
 * static key and IV, and decodes the result as UTF-8 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Better.SecurityUtility
{
    /// <summary>
    /// 加解密工具：AES-128-CBC（PKCS7填充），密钥和向量固定在类中，密文为Base64
    /// </summary>
    public static class SecurityUtility
    {
        // 十六进制：42657474657254687265616450726f6a，即ASCII "BetterThreadProj"
        private static readonly byte[] key = Encoding.ASCII.GetBytes("BetterThreadProj");

        // 十六进制：496e6672617374727563747572654956，即ASCII "InfrastructureIV"
        private static readonly byte[] iv = Encoding.ASCII.GetBytes("InfrastructureIV");

        /// <summary>
        /// 解密Base64密文，返回UTF-8文本
        /// </summary>
        public static string DecryptString(string encrypted)
        {
            // Input that is not valid Base64 throws FormatException before any cipher object is
            // created.
            byte[] cipher = Convert.FromBase64String(encrypted);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
            {
                // The whole cipher is decrypted in one call, which also strips the padding; a
                // wrong key or damaged input usually surfaces as CryptographicException.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
