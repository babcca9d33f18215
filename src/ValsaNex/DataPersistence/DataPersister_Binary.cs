/*
 * Saves a DataFile by writing it with .NET's BinaryFormatter to the given path, and loads it back
 * by deserializing and casting to the requested type.
 */
#region Packages 

using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

namespace ValsaNex.DataPersistence
{
    /// <summary>
    /// Uses the .NET Binary Serializer to save data
    /// </summary>
    public class DataPersister_Binary : IDataPersister
    {
        public string FileExtension()
        {
            return ".dat";
            
        }

        public T Load<T>(string path, T dataFile) where T : DataFile
        {
            // A missing file skips loading, and the passed-in dataFile is returned unchanged.
            if (File.Exists(path))
            {
                FileStream toLoad = File.Open(path, FileMode.OpenOrCreate);
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    dataFile = (T)bf.Deserialize(toLoad);
                }
                catch (Exception)
                {
                    // On any deserialize or cast failure, the passed-in dataFile is what gets
                    // returned, and the stream is still closed below.
                    Debug.Log("Loading failed for file: " + dataFile.fileName);
                }
                toLoad.Close();
            }
            return dataFile;
        }
        public void Save<T>(string path, T dataFile) where T : DataFile
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (FileStream newSave = File.Open(path, FileMode.OpenOrCreate))
            {
                bf.Serialize(newSave, dataFile);
            }
        }
    }
}
