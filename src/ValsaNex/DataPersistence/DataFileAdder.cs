using UnityEngine;

namespace ValsaNex.DataPersistence {
//▪ Any GameObj prepared for DataPersistence can be added to the DataFileAsset's DataFile, in order to be saved and loaded from/into these new objs.
public class DataFileAdder : MonoBehaviour {
	public DataFileAsset targetFile;

	private void Awake() {
		IDataObj[] dataObjs = gameObject.GetComponents<IDataObj>();

		for (int i = 0; i < dataObjs.Length; i ++) {
			targetFile.AddDataObject (dataObjs [i]);
		}
	}
}
}
