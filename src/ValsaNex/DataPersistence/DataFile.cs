#region Packages 

using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;

#endregion

namespace ValsaNex.DataPersistence
{
    #region DataManager DataFile

    /// <summary>
    /// Base for a data file that can be passed into a dataPersistence class.
    /// </summary>
    [Serializable]
    public abstract class DataFile
    {

        public DateTime lastSave; // timestamp of last save
        /// <summary>
        /// Not serialized, so every loaded file starts with changed false until something sets it.
        /// </summary>
        [NonSerialized] public bool changed; // DataManager will not save if changed is false

        // DataFile gets notified when one of the saved containers is destroyed, which lets them decide to delete the DataFile
        // Not serialized: .NET's BinaryFormatter cannot write delegates, and a binary-loaded file starts with none.
        [field: NonSerialized] public event Action onDataDeleted = () => { };
        /// <summary>
        /// Computed on each read and never stored, so it can't go stale inside the saved data.
        /// </summary>
        public string fileName { get { return GetFileName(); } } // implement this to catch the file name (prevents unnecessary variables existing in the datafile)
        protected abstract string GetFileName();

        public bool deleteable { get { return GetDeletable(); } }
        /// <summary>
        /// Fires onDataDeleted only when deleteable, which defaults to true unless a subclass
        /// overrides GetDeletable.
        /// </summary>
        public void NotifyFileDeletion()
        {
            if (deleteable) { onDataDeleted?.Invoke(); }
        }
        protected virtual bool GetDeletable()
        {
            return true;
        }

        public void Save()
        {
            DataManager.Save(this);
        }

        public void Delete()
        {
            DataManager.Delete(this);
        }
    }

    #endregion
}
