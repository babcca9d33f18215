/*
 * Loads one custom data file through DataManager on Awake and binds a sub-object component to a
 * container inside it, and an editor button writes the file, but only in play mode.
 */
using ValsaNex.DataPersistence;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.DataPersistence {
public class CustomFileHandler : MonoBehaviour {
	public CustomFile file;
	public CustomSubObj subObjBehaviour;

	[System.Serializable]
	public class CustomFile : DataFile {
		public float floatValue;
		public int intValue;
		public string stringValue;
		
		public List<string> stringList;

		public List<SimpleSubObj> simpleSubObjects;
		public DataContainer<CustomSubObj> subObjectContainer;

		protected override string GetFileName() {
			return "CustomData";
		}
	}

	[System.Serializable]
	public class SimpleSubObj {
		public string name;
	}

	private void Awake() {
		file = DataManager.GetDataFile(file);

		if(file.subObjectContainer == null) {
			file.subObjectContainer = new DataContainer<CustomSubObj>();
		}

		// On a first run the empty container copies the component's data, and after a load it
		// pushes the stored data into the component.
		file.subObjectContainer.LoadData(subObjBehaviour);
	}

	[EditorButton]
	public void SaveCustomFile() {
		if(Application.isPlaying) {
			file.Save();
		}
	}
}
}
