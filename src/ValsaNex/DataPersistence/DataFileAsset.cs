using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

namespace ValsaNex.DataPersistence {

	public class DataFileCache : IAssetCache {
		[System.Serializable]
		public class Data : DataFile {
			public string name;
			/// <summary>
			/// Not serialized, so deletability always comes from the asset settings, never the
			/// loaded file.
			/// </summary>
			[NonSerialized] public bool deletable;

			public DataContainerList<IDataObj> data = null;
			
			protected override string GetFileName() {
				return name;
			}

			protected override bool GetDeletable() {
				return deletable;
			}
		}
		
		public Data file;
		public List<IDataObj> data = null;
		public bool loaded { 
			get { return file != null; }
		}
	}

	[CreateAssetMenu(menuName = "ValsaNex/DataFile")]
	public class DataFileAsset : AssetObject<DataFileCache> {
		[Header("Data File")]
		[Tooltip("Name of the file saved on harddrive.")] public string fileName;
		[Tooltip("Whether this file is allowed to be deleted when user requests reset of game progress.")] public bool fileDeletable;

		protected override void CacheSetup() {
			// Without a name no cache is built and AddDataObject fails on it.
			if(fileName == string.Empty) {
				return;
			}

			DataFileCache cache = this.cache;

			cache.data = new List<IDataObj>();
			cache.file = new DataFileCache.Data () {
				name = fileName,
				deletable = fileDeletable
			};
			// DataManager may return an already loaded file, which takes its deletability from
			// the asset as well.
			cache.file = DataManager.GetDataFile<DataFileCache.Data> (cache.file);
			cache.file.deletable = fileDeletable;

            //▪ Initial setup
			if (cache.file.data == null) {
				cache.file.data = new DataContainerList<IDataObj> ();
			}
			// Stops the list dropping entries whose objects are not present at the moment.
			cache.file.data.doNotClean = true;
		}

		public void AddDataObject(IDataObj dataObj) {
			DataFileCache cache = this.cache;
			// Stops a second registration and a doubled change callback.
			if (cache.data.Contains(dataObj)) {
				return;
			}

			Debug.Log ("Registered Data Object: " + dataObj.ToString ());
			dataObj.RegisterDataChange (DataChanged);

			cache.data.Add(dataObj);
			// The file is flagged changed when nothing was loaded for this object, so its fresh
			// data gets written on quit; a flag set earlier stays.
			cache.file.changed |= !cache.file.data.LoadSingleData (dataObj); 
		}

		private void DataChanged() {
			cache.file.changed = true;
		}

		public void SaveFile() {
			cache.file.Save ();
		}

		public void DeleteFile() {
			cache.file.Delete ();
		}
	}
}
