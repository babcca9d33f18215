/*
 * Saves a DataFile as JSON text through Newtonsoft's JsonConvert and loads it back, logging the
 * full JSON on each save and load. One serializer settings object is created on first use and
 * reused for every later call.
 */
#region Packages 

using System;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

#endregion

namespace ValsaNex.DataPersistence
{
    /// <summary>
    /// Uses NewtonSoft's JSON formatter as an alternative to game files
    /// </summary>
    public class DataPersister_JSON : IDataPersister
    {
        /// <summary>
        /// Built lazily by CheckSettings, which both Load and Save call before converting.
        /// </summary>
        private JsonSerializerSettings settings;

        public string FileExtension()
        {
            return ".json";

        }

        public T Load<T>(string path, T dataFile) where T : DataFile
        {
            if (File.Exists(path))
            {
                string json = File.ReadAllText(path);
                Debug.Log("Load: " + json);
                if (json != null)
                {
                    // A missing or empty file returns the passed-in dataFile unchanged.
                    if (!String.IsNullOrEmpty(json))
                    {
                        CheckSettings();
                        dataFile = JsonConvert.DeserializeObject<T>(json, settings);
                    }
                }
            }

            return dataFile;
        }
        public void Save<T>(string path, T dataFile) where T : DataFile
        {
            CheckSettings();
            string json = JsonConvert.SerializeObject(dataFile, settings);
            Debug.Log("Save: " + json);
            File.WriteAllText(path, json);
        }

        private void CheckSettings()
        {
            if (settings == null)
            {
                // With TypeNameHandling.Auto, Newtonsoft writes a $type entry when an object's
                // actual type differs from its declared type. This lets subclass instances stored
                // in base-typed fields come back as the same subclass.
                settings = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.Auto // adds assembly and type to the files so it can remap, but names can change between versions!
                };
            }
        }
    }
}
