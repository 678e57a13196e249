/*
 * Encrypts and decrypts text with RC2, using a key and initialization vector held as class
 * constants. Encryption turns the text into UTF-8 bytes, runs them through an RC2 encryptor into
 * memory and returns Base64. Decryption reverses each step, so only strings made by
 * Static_EncryptByRC2 with the same constants decode. An empty input gives an empty output in both
 * directions.
 */
using System;
using System.Text;

using System.Security.Cryptography;
using System.IO;

namespace Weldaria.Common.Object
{
    /// <summary>暗号化と復号化するクラス</summary>
    public class CaD_EncryptAndDecrypt
    {
    	// 対象鍵
    	private const string _暗号化キー = "<RC2_KEY_HERE>";

    	// 対象ベクター
    	private const string _暗号化ベクタ = "<RC2_IV_HERE>";

        /// <summary>
        /// 入力された文字列を暗号化して返します
        /// </summary>
        /// <param name="message">入力したい文字列</param>
        /// <returns>暗号化結果の文字列</returns>
        public static string Static_EncryptByRC2(string message)
        {
            // A null message throws NullReferenceException here instead of returning an empty
            // string.
            if (message.Length <= 0)
            {
                return "";
            }

            //RC2CryptoServiceProviderオブジェクトを作成
            RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();

            //パスワードから共有キーと初期化ベクタを作成
            byte[] key = System.Text.Encoding.ASCII.GetBytes(_暗号化キー);
            // Key and IV are the ASCII bytes of the constants, so their character counts set the
            // byte lengths; RC2 needs an 8-byte IV and a key length it supports, or
            // CreateEncryptor throws.
            byte[] iv = System.Text.Encoding.ASCII.GetBytes(_暗号化ベクタ);

            //暗号化するための
            //ICryptoTransformオブジェクトを作成
            ICryptoTransform encryptor = rc2.CreateEncryptor(key, iv);

            //暗号化されたデータの出力先のストリーム
            MemoryStream msEncrypt = new MemoryStream();

            //出力先のストリームとICryptoTransformを
            //関連付けてCryptoStreamオブジェクトを作成
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

            //暗号化する文字列をバイト配列に変換
            byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(message);

            //暗号化する文字列を書き込む
            csEncrypt.Write(messageBytes, 0, messageBytes.Length);
            // FlushFinalBlock pads and writes the last block; without it ToArray below would miss
            // the trailing bytes.
            csEncrypt.FlushFinalBlock();

            //後始末
            csEncrypt.Close();
            encryptor.Dispose();
            rc2.Clear();

            //暗号化されたデータを取得
            byte[] encrypted = msEncrypt.ToArray();

            //文字列にして取得
            string strEncrypted = Convert.ToBase64String(encrypted);

            return strEncrypted;
        }

        /// <summary>
        /// RC2方式で暗号化された文字列を復号化して返します
        /// </summary>
        /// <param name="message">暗号化された文字列</param>
        /// <returns>復号化結果の文字列</returns>
        public static string Static_DecryptByRC2(string message)
        {
            // Empty text returns empty here, while a string that is not valid Base64 throws
            // FormatException at the conversion below, before any object needs cleanup.
            if (message.Length <= 0)
            {
                return "";
            }

            //文字列を暗号化されたバイト配列に変換
            byte[] encrypted = System.Convert.FromBase64String(message);                                // 暗号化文字列

            //RC2CryptoServiceProviderオブジェクトを作成
            RC2CryptoServiceProvider rc2 = new RC2CryptoServiceProvider();

            //パスワードから共有キーと初期化ベクタを作成
            byte[] key = System.Text.Encoding.ASCII.GetBytes(_暗号化キー);
            // These bytes must match the ones used for encryption, or decryption yields wrong text
            // or a padding error.
            byte[] iv = System.Text.Encoding.ASCII.GetBytes(_暗号化ベクタ);

            //復号化するためのICryptoTransformオブジェクトを作成
            ICryptoTransform decryptor = rc2.CreateDecryptor(key, iv);

            //暗号化されたデータをSystem.IO.MemoryStreamで読み書きできるように設定

            MemoryStream msDecrypt = new MemoryStream(encrypted);

            //入力元のストリームとICryptoTransformを
            //関連付けてCryptoStreamオブジェクトを作成
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

            //暗号化されたデータの読込み
            StreamReader sDecrypt = new StreamReader(csDecrypt, System.Text.Encoding.UTF8);

            //復号化されたデータを取得
            string strDecodeData;
            // A wrong key, wrong IV or corrupted input shows up as a CryptographicException from
            // ReadToEnd; the finally still closes the reader and releases the provider before the
            // exception propagates.
            try
            {
                strDecodeData = sDecrypt.ReadToEnd();
            }
            finally
            {
                //後始末（復号化に失敗したときも）
                sDecrypt.Close();
                decryptor.Dispose();
                rc2.Clear();
            }

            return strDecodeData;
        }

    }
}
