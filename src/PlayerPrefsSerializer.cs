using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerPrefsSerializer
{

    public static BinaryFormatter bf = new BinaryFormatter { Binder = new SaveTypesBinder() };

    /// <summary>
    /// Lets loading build only the types that a save holds, so settings data edited outside the
    /// game cannot make any other object.
    /// </summary>
    class SaveTypesBinder : SerializationBinder
    {
        static readonly Type[] saveTypes = { typeof(DataBase), typeof(InventItem), typeof(List<InventItem>), typeof(WorldObject), typeof(List<WorldObject>), typeof(Vec3) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(saveTypes, type) < 0)
            {
                throw new SerializationException("Not a save type: " + typeName);
            }
            return type;
        }
    }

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
        return bf.Deserialize(memoryStream);
    }

    /// <summary>
    /// A missing key gives default(T). A stored value of another save type throws
    /// InvalidCastException, and one of a type that saves never hold throws SerializationException.
    /// </summary>
    public static object Load<T>(string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey))
        {
            return default(T);
        }
        string dataAsString = PlayerPrefs.GetString(prefKey);

        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(dataAsString));
        return (T)bf.Deserialize(memoryStream);
    }

}
