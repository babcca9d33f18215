/*
 * Manages loading and saving of data files. Setup picks a persister from DataConfig and loads a
 * bookkeeping file, GetDataFile hands out one cached instance per type and file name, and every
 * save also records the file's name and deletability in that bookkeeping file. Setup has to run
 * before any GetDataFile call, since it creates the cache list and the persister that loading
 * depends on. A progress reset uses the recorded list, so it reaches files saved in earlier
 * sessions too.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

namespace ValsaNex.DataPersistence {
	public class DataConfig : SingletonConfig<DataConfig>{
		[Header("DataPersistence Configuration")]
		[Tooltip("Method of saving and loading files")][SerializeField] protected SaveMethodType _saveMethod;
		[Tooltip("Folder within editor where files are stored. Will be created if not found.")][SerializeField] protected string _editorFileFolder = "DataFiles";
		public SaveMethodType saveMethod {
			get { return _saveMethod; }
		}
		public string editorFileFolder {
			get { return _editorFileFolder; }
		}
	}

	/// <summary>
	/// Keeps one loaded instance per file, writes changed files on quit and records every
	/// saved file for progress resets.
	/// </summary>
	public class DataManager : Singleton<DataManager, DataConfig> { //▪ Script designed to save and load data files
		[System.Serializable]
		public class RememberedFile {
			public string fileName;
			public bool deletable;
		}

		[System.Serializable]
		public class DataManagerFile : DataFile {
			public List<RememberedFile> savedFileBasics;
			protected override string GetFileName() {
				return "DataPersistence";
			}

			protected override bool GetDeletable() {
				return false;
			}
		}

		private IDataPersister dataPersister = null;
		private bool initialized = false;

		DataManagerFile savedDataFiles;
		private List<DataFile> dataFiles = null;

		#region PUBLIC METHODS

		protected override void Setup() {
			base.Setup();
			if (dataFiles == null) {
				dataFiles = new List<DataFile>();
			}

			// The persister chosen here also supplies the extension that GetFilePath appends to
			// every file name.
			switch (config.saveMethod) {
			case SaveMethodType.JSON:
				dataPersister = new DataPersister_JSON ();
				break;
			case SaveMethodType.binary:
				dataPersister = new DataPersister_Binary ();
				break;
			}
			
			System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
		   
			// The bookkeeping file goes through the same cache, so it is also written on quit when
			// flagged changed, and it must exist before any save because RememberSavedFile writes
			// into it.
			savedDataFiles = GetDataFile<DataManagerFile>();
			if (savedDataFiles.savedFileBasics == null) {
				savedDataFiles.savedFileBasics = new List<RememberedFile> ();
			}
		}

		/// <summary>
		/// Only files flagged changed are written, so a file never flagged keeps its last saved
		/// state on disk.
		/// </summary>
		void OnApplicationQuit() {
			for(int i = 0; i < dataFiles.Count; i ++) {
				if(dataFiles[i].changed) {
					InstanceSave(dataFiles[i]);
				}
			}
		}

		public static T GetDataFile<T>() where T : DataFile, new() {
			return GetDataFile<T>(null);
		}

		/// <summary>
		/// The passed file acts as a template whose name selects the file, and the returned object
		/// may be a different, already cached instance, so callers keep the result. With null, the
		/// first cached file of type T is returned.
		/// </summary>
		public static T GetDataFile<T>(T dataFile) where T : DataFile, new() {
			return Singleton<DataManager>.instance.InstanceGetDataFile(dataFile);
		}

		public static void Save(DataFile dataFile) {
			if (Singleton<DataManager>.instance != null) {
				Singleton<DataManager>.instance.InstanceSave (dataFile);
			}
		}

		public static void Delete(DataFile dataFile) {
			if (Singleton<DataManager>.instance != null) {
				Singleton<DataManager>.instance.InstanceDelete (dataFile);
			}
		}

		public static void DeletePersistence() {
			if (Singleton<DataManager>.instance != null) {
				Singleton<DataManager>.instance.InstanceDeletePersistence ();
			}
		}
		#endregion
		#region PROTECTED METHODS

		#endregion
		#region PRIVATE METHODS
		private T InstanceGetDataFile<T>(T dataFile) where T : DataFile, new() {
			for(int i = 0; i < dataFiles.Count; i ++) {
				// Matches by type and, when a file is passed in, by its file name.
				if(dataFiles[i].GetType().IsOfType(typeof(T)) && (dataFile == null || dataFiles[i].fileName == dataFile.fileName)) {
					return (T)dataFiles[i];
				}
			}

			// On a miss the file is loaded and cached, so the next request with the same name gets
			// this same object.
			T result = this.Load(dataFile);

			dataFiles.Add(result);

			return result;
		}

		private T Load<T>(T dataFile) where T : DataFile, new() {
			if(dataFile == null) {
				dataFile = new T();
			}
			
			return dataPersister.Load<T>(GetFilePath(dataFile.fileName), dataFile);
		}

		private void InstanceSave(DataFile dataFile) {
			// Stamped before writing so the stored copy carries its save time.
			dataFile.lastSave = DateTime.Now;
			dataPersister.Save<DataFile>(GetFilePath(dataFile.fileName), dataFile);
			RememberSavedFile (dataFile);
			
			if (Debug.isDebugBuild || Application.isEditor) {
				Debug.Log ("Saved file: " + dataFile.fileName);
			}
		}
		
		private void InstanceDelete (DataFile dataFile) {
			// A file not marked deleteable is left on disk and not notified.
			if(dataFile.deleteable) {
				File.Delete(GetFilePath (dataFile.fileName));
				dataFile.NotifyFileDeletion();
			}
		}
		
		/// <summary>
		/// Removes each remembered file that was deletable at its last save, loaded or not, then
		/// notifies every loaded file, deletable or not, while the remembered list itself is kept.
		/// </summary>
		private void InstanceDeletePersistence() {
			if(savedDataFiles.savedFileBasics == null) {
				savedDataFiles.savedFileBasics = new List<RememberedFile> ();
			}
			
			for (int i = 0; i < savedDataFiles.savedFileBasics.Count; i++) {
				if (savedDataFiles.savedFileBasics [i].deletable) {
					File.Delete (GetFilePath (savedDataFiles.savedFileBasics [i].fileName));
				}
			}

			for(int i = 0; i < dataFiles.Count; i ++) {
				dataFiles[i].NotifyFileDeletion();
			}
		}
		
		private void RememberSavedFile(DataFile dataFile){
			if(savedDataFiles.savedFileBasics == null) {
				savedDataFiles.savedFileBasics = new List<RememberedFile> ();
			}
			
			if(dataFile != savedDataFiles){
				bool hasChanged = false;
				RememberedFile rememberedFile = null;

				for (int i = 0; i < savedDataFiles.savedFileBasics.Count; i++) {
					if(savedDataFiles.savedFileBasics [i].fileName == dataFile.fileName) {
						rememberedFile = savedDataFiles.savedFileBasics[i];
						if (rememberedFile.deletable != dataFile.deleteable) {
							hasChanged = true; 
							rememberedFile.deletable = dataFile.deleteable;
						}
						break;
					}
				}

				if (rememberedFile == null) {
					hasChanged = true;
					rememberedFile = new RememberedFile () {
						fileName = dataFile.fileName,
                    	deletable = dataFile.deleteable
					};
					savedDataFiles.savedFileBasics.Add (rememberedFile);
				}

				// The bookkeeping file is written only when an entry was added or its flag
				// flipped, so saving the same file twice with an unchanged flag adds no extra
				// write.
				if (hasChanged) {
					savedDataFiles.Save();
				}
			}
		}
		#endregion

		private string GetFilePath(string fileName) {
			string path = Application.persistentDataPath;
			// In the Windows or macOS editor files go to the configured folder under the project's
			// data path, created if missing, and elsewhere they go to the persistent data path.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
				path = Path.Combine (Application.dataPath, config.editorFileFolder);
				
				DirectoryInfo info = new DirectoryInfo(Application.dataPath);

				if (info.GetDirectories(config.editorFileFolder).Length == 0) {
					Directory.CreateDirectory (path);
				}
			}
			
			return Path.Combine (path, fileName) + dataPersister.FileExtension ();
		}
	}
}
