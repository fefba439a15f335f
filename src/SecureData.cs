/*
 * Stores strings and booleans in PlayerPrefs in encrypted form. Save hashes the key to a hex MD5
 * string, so stored key names do not show the plain key. It then encrypts the value with DES under
 * a key derived from the static passphrase. Get hashes the key the same way and decrypts the
 * value. Each encryption uses a fresh random vector, which is stored in front of the data and also
 * salts the key derivation, so the same value saves as different text each time.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class SecureData
{
    /// <summary>
    /// DoEncrypt and DoDecrypt both use this count and the passphrase below. Changing either means
    /// earlier saved values no longer decrypt, and Get returns an empty string or unreadable text
    /// for them.
    /// </summary>
    private static int Iterations = 1000;
    private static string hash = "YOUR_ENCRYPTION_PASSPHRASE";

    /// <summary>
    /// Encrypt a string with DES. Returns base64 text with the vector in front of the encrypted data
    /// </summary>
    /// <param name="plainText">String to be encrypted</param>
    /// <param name="hash">passphrase the encryption key is derived from</param>
    public static string DoEncrypt(string plainText, string hash)
    {
        // Load the Managed cryptography service
        DESCryptoServiceProvider cryptoService = new DESCryptoServiceProvider();

        // Generate a Vector (also known as a salt) for use with the hashing algorithm
        cryptoService.GenerateIV();

        // Use the encryption key coupled with the Vector to generate the encryption key
        var passwordBytes = new Rfc2898DeriveBytes(hash, cryptoService.IV, Iterations);
        // Use the password generator to generate the encryption key
        byte[] rgbKey = passwordBytes.GetBytes(8);

        // Create the IO streams used for encryption
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // The CryptoStream writes nothing into memoryStream until cryptoStream.Write is
            // called, so the vector written directly below lands first.
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream,
                cryptoService.CreateEncryptor(rgbKey, cryptoService.IV),
                CryptoStreamMode.Write))
            {
                // Write the Vector to the main memory stream
                // This is the first 8 bytes of the stream
                memoryStream.Write(cryptoService.IV, 0,
                                   cryptoService.IV.Length);

                // Conver the incoming message into a byte array
                // using UTF8 encoding
                byte[] plainBytes = Encoding.UTF8.GetBytes(plainText);

                // Encrypt using a forward stream cipher
                cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                // This writes the last padded block; without it, memoryStream would lack the end
                // of the data. For example, "true" is 4 bytes, padded to one 8-byte block; with
                // the 8-byte vector that makes 16 bytes, or 24 base64 characters.
                cryptoStream.FlushFinalBlock();

                // Convert the stream to base64
                // base64 is pure text
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }
    }

    /// <summary>
    /// Decrypt a string produced by DoEncrypt. Returns an empty string when decryption fails
    /// </summary>
    /// <param name="cipherText">string to be decrypted</param>
    /// <param name="hash">passphrase the encryption key is derived from</param>
    public static string DoDecrypt(string cipherText, string hash)
    {
        string ret = string.Empty;

        try
        {
            // Convert the incoming base64 encrypted string into a byte array
            byte[] buffer = Convert.FromBase64String(cipherText);

            // Create the IO streams necessary for processing
            using (MemoryStream memoryStream = new MemoryStream(buffer))
            {
                DESCryptoServiceProvider cryptoService = new DESCryptoServiceProvider();

                // Grab the Vector from the first 8 bytes of the
                // encrypted message
                byte[] vector = new byte[8];
                // The stream is now past the vector, so the CryptoStream below reads only the
                // encrypted bytes.
                memoryStream.Read(vector, 0, vector.Length);

                // Use the Password generation method, coupled with the
                // extracted Vector to generate the encryption key
                var passwordBytes = new Rfc2898DeriveBytes(hash, vector, Iterations);
                // Use the password generator to generate the encryption key
                byte[] rgbKey = passwordBytes.GetBytes(8);

                using (CryptoStream cryptoStream = new CryptoStream(memoryStream,
                    cryptoService.CreateDecryptor(rgbKey, vector),
                    CryptoStreamMode.Read))
                {
                    // Create an output stream to hold the decrypted message
                    using (StreamReader sr = new StreamReader(cryptoStream))
                    {
                        // StreamReader decodes UTF-8 by default, which matches the encoding used
                        // in DoEncrypt.
                        ret = sr.ReadToEnd();
                    }
                }
            }
        }
        catch (Exception exp)
        {
            ret = string.Empty;
            UnityEngine.Debug.Log(exp);
        }

        return ret;
    }

    public static void Save(string key, bool value)
    {
        // Lowercase text matches what Get(string, bool) compares against.
        Save(key, value ? "true" : "false");
    }

    public static void Save(string key, string value)
    {
        string k = GenerateMD5(key);
        string v = DoEncrypt(value, hash);
                
        UnityEngine.PlayerPrefs.SetString(k, v);
    }

    public static bool Get(string key, bool defaultValue)
    {
        // The default passes through its string form, so true becomes "True" and then "true". Any
        // stored text other than exactly "true" reads as false, including an empty string from a
        // failed decrypt.
        return Get(key, defaultValue.ToString().ToLower()).Equals("true");
    }

    public static string Get(string key, string defaultValue)
    {
        string k = GenerateMD5(key);
        string v = defaultValue;

        if (UnityEngine.PlayerPrefs.HasKey(k))
        {
            v = UnityEngine.PlayerPrefs.GetString(k);
            // The default is used only when the key is absent; a stored value that fails to
            // decrypt returns an empty string instead.
            v = DoDecrypt(v, hash);
        }

        return v;
    }

    static string GenerateMD5(string text)
    {
        MD5 md5 = MD5.Create();
        byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(text);
        byte[] hash = md5.ComputeHash(inputBytes);

        // convert byte array to hex string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // Two uppercase hex digits per byte turn the 16-byte digest into a 32-character key;
            // the local hash shadows the static passphrase field.
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();
    }
}
