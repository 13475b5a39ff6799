/*
 * Keeps settings in a static in-memory Hashtable that the typed getters and setters read and
 * write, touching disk only in Save and Load. Save encodes the table to JSON with MiniJSON,
 * DES-encrypts it and writes Base64 text to system.config under persistentDataPath; Load reverses
 * these steps. Load must run before the getters can see saved values. Setters change nothing on
 * disk until Save is called.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SaveDataHelper
{
    #region System SaveData
    private const string Key_DataCache = "Key_DataCache";
    private static Hashtable _cache = new Hashtable();
    /// <summary>
    /// Used as the DES IV by both EncryptDES and DecryptDES; DES needs exactly 8 bytes.
    /// </summary>
    private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    private const string SaveFileName = "system.config";//存储文件名  
    //
    //基本类型存储支持
    //
    public static bool GetBool(string key, bool value = false)
    {
        if (_cache.ContainsKey(key))
            return (int.Parse(_cache[key].ToString()) == 0 ? false : true);
        return value;
    }

    public static void SetBool(string key, bool value)
    {
        if (value)
            _cache[key] = 1;
        else
            _cache[key] = 0;
    }

    public static int GetInt(string key, int value = 0)
    {
        if (_cache.ContainsKey(key))
            return int.Parse(_cache[key].ToString());
        return value;
    }

    public static void SetInt(string key, int value)
    {
        // Stored as text, which GetInt and GetBool parse back.
        _cache[key] = value.ToString();
    }

    public static float GetFloat(string key, float value = 0f)
    {
        if (_cache.ContainsKey(key))
            return float.Parse(_cache[key].ToString());
        return value;
    }

    public static void SetFloat(string key, float value)
    {
        // ToString and float.Parse both use the current culture's decimal separator.
        _cache[key] = value.ToString();
    }
    public static string GetString(string key, string value = "")
    {
        if (_cache.ContainsKey(key))
            return _cache[key].ToString();
        return value;
    }

    public static void SetString(string key, string value)
    {
        _cache[key] = value.ToString();
    }

    //
    //复合类型(表)存储支持
    //
    public static Hashtable GetTable(string key)
    {
        // A missing table is created and stored, so the caller can fill the returned Hashtable in
        // place and the next Save writes it.
        if (!_cache.ContainsKey(key))
            _cache[key] = new Hashtable();
        return _cache[key] as Hashtable;
    }

    public static void SetTable(string key, Hashtable value)
    {
        _cache[key] = value;
    }

    //
    //通用操作
    //
    /// <summary>
    /// 删除Key
    /// </summary>
    /// <returns></returns>
    public static void DeleteKey(string key)
    {
        if (key != null && _cache.ContainsKey(key))
            _cache.Remove(key);
    }
    /// <summary>
    /// Key是否存在
    /// </summary>
    /// <returns></returns>
    public static bool HasKey(string key)
    {
        return _cache.ContainsKey(key);
    }

    //
    //内部方法
    //
    public static string Compress(string data)
    {
        // No compression happens here: the string is DES-encrypted with privateKey and
        // Base64-encoded.
        return EncryptDES(data, privateKey);
    }
    public static string DeCompress(string data)
    {
        return DecryptDES(data, privateKey);
    }

    public static void Save()
    {
        try
        {
            string str = MiniJSON.JsonEncode(_cache);

            string fileName = Application.persistentDataPath + "/" + SaveFileName;
            // Failures are logged, never thrown. If serialization fails before the write, the
            // previous file stays.
            File.WriteAllText(fileName, Compress(str), Encoding.UTF8);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("SaveData Save Error:{0}", e.Message));
        }
    }

    public static void  Load()
    {
        try
        {
            var filePath = Application.persistentDataPath + "/" + SaveFileName;
            // A missing file leaves the current cache unchanged.
            if (!File.Exists(filePath))
            {
                return;
            }
            var data = File.ReadAllText(filePath);
            // A decrypt failure passes the stored text through unchanged. Any decode result that
            // is not a Hashtable becomes null through 'as', and the check below replaces it with
            // an empty table.
            _cache = MiniJSON.JsonDecode(DeCompress(data)) as Hashtable;
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("LoadData Load Error.{0}", e.Message));
        }

        if (_cache == null)
            _cache = new Hashtable();
    }

    public static void Clear()
    {
        string fileName = Application.persistentDataPath + "/" + SaveFileName;
        File.Delete(fileName);
        if (_cache != null)
        {
            _cache.Clear();
        }
        // Also wipes every PlayerPrefs entry, which this class otherwise never uses.
        PlayerPrefs.DeleteAll();
        
    }

    /// <summary>
    /// DES加密字符串
    /// </summary>
    /// <param name="encryptString">待加密的字符串</param>
    /// <param name="encryptKey">加密密钥,要求为8位</param>
    /// <returns>加密成功返回加密后的字符串,失败返源串</returns>
    public static string EncryptDES(string encryptString, string encryptKey)
    {
        try
        {
            // Only the first eight characters form the key. A shorter key makes Substring throw,
            // and the catch returns the plain input.
            byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            // Default mode is CBC with PKCS7 padding: for example, 20 UTF-8 bytes pad to 24 and
            // encode to 32 Base64 characters.
            string ret = Convert.ToBase64String(mStream.ToArray());
            mStream.Close();
            cStream.Close();
            return ret;
        }
        catch
        {
            // Because the input comes back on failure, a caller cannot tell a failed encryption
            // from a successful one.
            return encryptString;
        }
    }
    /// <summary>
    /// DES解密字符串
    /// </summary>
    /// <param name="decryptString">待解密的字符串</param>
    /// <param name="decryptKey">解密密钥,要求为8位,和加密密钥相同</param>
    /// <returns>解密成功返回解密后的字符串,失败返源串</returns>
    public static string DecryptDES(string decryptString, string decryptKey)
    {
        try
        {
            // Takes the whole key string. DES rejects a key whose UTF-8 form is not 8 bytes, and
            // that exception also returns the input unchanged.
            byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Convert.FromBase64String(decryptString);

            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            string ret = Encoding.UTF8.GetString(mStream.ToArray());
            mStream.Close();
            cStream.Close();
            return ret;
        }
        catch
        {
            return decryptString;
        }
    }
    #endregion
    private const string privateKey = "KEY_HERE";
}
