using ValsaNex.DataPersistence;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.DataPersistence {
//▪ This is an example, for what data can be kept on any gameobj.
//▪ For this system, data is assigned to a specific ID given to the gameobj, in the editor.
public class CustomSubObj : MonoBehaviour, IDataObj {
	public string persistenceIdentifier;

	public MyData data;

	[System.Serializable]
	public class MyData { //▪ Just an example class of any type of data you might want to store.
		public string stringValue;
		public float floatValue;
	}

	public string Identifier() {
		return persistenceIdentifier;
	}

	public void AssembleData(List<object> data) {
		data.Add(this.data);
	}

	public void ApplyData(object data) {
		// Keeps the current data if the loaded value cannot be applied as MyData.
		this.data = this.AttemptApplyData<MyData>(this.data, data);
	}

	/// <summary>
	/// Left empty, so changes here never mark the file changed; saving must be explicit.
	/// </summary>
	public void RegisterDataChange(Action callback) {
	}

	public void UnRegisterDataChange(Action callback) {
	}
}
}
