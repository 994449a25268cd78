/*
 * Persists one object as encrypted JSON in the app's persistent data folder and reads it back as
 * plain JSON text. Save serializes with JsonUtility, encrypts through EncryptionHelper and swaps
 * the file in through a temporary copy. Load decrypts the whole file and leaves parsing to the
 * caller. Both helpers derive the same AES key and IV from a fixed passphrase and salt, which is
 * what lets Decrypt reverse Encrypt.
 */
using UnityEngine;
using System.IO;

namespace DailyChallenges
{
    public static class DataController 
    {
        /// <summary>
        /// Inserted into the file name; for example, a suffix of 2 gives /data2.txt under the
        /// persistent data path.
        /// </summary>
        public static string filenameSuffix = "";
        private static string GetSavePath()
        {
            return "/data" + filenameSuffix + ".txt";
        }

        public static void Save(object saveObject)
        {
            string json = JsonUtility.ToJson(saveObject, true);

            json = Encrypt(json);

            try
            {
                // Writing to .temp first leaves the old save in place if the write fails.
                // File.Delete does nothing when no save exists yet.
                File.WriteAllText(Application.persistentDataPath + GetSavePath() + ".temp", json);
                File.Delete(Application.persistentDataPath + GetSavePath());
                File.Move(Application.persistentDataPath + GetSavePath() + ".temp", Application.persistentDataPath + GetSavePath());
            }
            catch (IOException saveError)
            {
                // Only IOException is caught here, and the save is then skipped.
                Debug.LogError("Error writing save file!:" + saveError);
            }
        }

        public static string Load()
        {
            // Returns an empty string when no save exists, so callers must treat empty as no data.
            string loadedData = string.Empty;
            if (File.Exists(Application.persistentDataPath + GetSavePath()))
            {
                loadedData = File.ReadAllText(Application.persistentDataPath + GetSavePath());

                loadedData = Decrypt(loadedData);
            }

            return loadedData;
        }


        static string Encrypt(string data)
        {
            return EncryptionHelper.Encrypt(data);
        }

        static string Decrypt(string data)
        {
            return EncryptionHelper.Decrypt(data);
        }
    }

    public static class EncryptionHelper
    {

        public static string Encrypt(string clearText)
        {
            string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
            // These are UTF-16 bytes, so Decrypt must decode with Encoding.Unicode too.
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            using (System.Security.Cryptography.Aes encryptor = System.Security.Cryptography.Aes.Create())
            {
                System.Security.Cryptography.Rfc2898DeriveBytes pdb = new System.Security.Cryptography.Rfc2898DeriveBytes(EncryptionKey, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                // Key and IV are read in sequence from one derivation stream, 32 bytes then 16.
                // Decrypt keeps this order to get the same pair.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encryptor.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing flushes the final padded block into ms before ToArray reads it.
                        cs.Close();
                    }
                    clearText = System.Convert.ToBase64String(ms.ToArray());
                }
            }
            return clearText;
        }


        public static string Decrypt(string cipherText)
        {
            string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
            // Base64 never contains spaces, so each space is taken as a plus sign that became a
            // space and is turned back before decoding.
            cipherText = cipherText.Replace(" ", "+");
            byte[] cipherBytes = System.Convert.FromBase64String(cipherText);
            using (System.Security.Cryptography.Aes encryptor = System.Security.Cryptography.Aes.Create())
            {
                System.Security.Cryptography.Rfc2898DeriveBytes pdb = new System.Security.Cryptography.Rfc2898DeriveBytes(EncryptionKey, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, encryptor.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    cipherText = System.Text.Encoding.Unicode.GetString(ms.ToArray());
                }
            }
            return cipherText;
        }
    }
}
