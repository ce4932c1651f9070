using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerPrefsSerializer
{

    public static BinaryFormatter bf = new BinaryFormatter();

    /// <summary>
    /// Saves an object as Base64 text of its binary form, because player settings store only
    /// strings, ints and floats.
    /// </summary>
    public static void Save(string prefKey, object serializableObject)
    {
        MemoryStream memoryStream = new MemoryStream();

        bf.Serialize(memoryStream, serializableObject);

        string dataAsString = System.Convert.ToBase64String(memoryStream.ToArray());

        PlayerPrefs.SetString(prefKey, dataAsString);
    }

    public static object Load(string prefKey)
    {
        string dataAsString = PlayerPrefs.GetString(prefKey, string.Empty);

        // A key that is missing or holds an empty string gives null.
        if (dataAsString == string.Empty)
        {
            return null;
        }

        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(dataAsString));
        object returnObject = bf.Deserialize(memoryStream);
        return returnObject;
    }

    /// <summary>
    /// A missing key gives default(T). A stored value of another type throws InvalidCastException.
    /// </summary>
    public static object Load<T>(string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey))
        {
            return default(T);
        }
        string dataAsString = PlayerPrefs.GetString(prefKey);

        MemoryStream MemoryStream = new MemoryStream(Convert.FromBase64String(dataAsString));
        var returnObject = (T)bf.Deserialize(MemoryStream);
        return returnObject;
    }

}
