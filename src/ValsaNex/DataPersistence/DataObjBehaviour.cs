/*
 * Exposes one data value of type T to the persistence system. PrepareMonoBehaviour runs once, on
 * whichever of AssembleData or ApplyData comes first, and SaveData raises onDataChanged with the
 * value, then calls registered callbacks so holders such as DataFileAsset flag their file changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.DataPersistence {

//▪ Any common setup to be done on all data objects may be added here.
public class DataObjBehaviour<T> : MonoBehaviour, IDataObj {
	public string dataID;
	public bool hasSetup { get; private set; }

	public T data;

	/// <summary>
	/// Both handlers start with an empty delegate so SaveData can invoke them with no subscribers.
	/// </summary>
	public event Action<T> onDataChanged = (T a) => { return; };

	private Action dataChangeCallback = ()=> {return;};

	public string Identifier() {
		return dataID;
	}

	public virtual void PrepareMonoBehaviour() { }

	public void AssembleData(List<object> allData) {
		if (!hasSetup) {
			PrepareMonoBehaviour ();
			hasSetup = true;
		}

		allData.Add (data);
	}

	public void ApplyData(object newData) {
		if (!hasSetup) {
			PrepareMonoBehaviour ();
			hasSetup = true;
		}

		data = this.AttemptApplyData<T> (data, newData);
	}

	public void RegisterDataChange(Action callback) {
		dataChangeCallback += callback;
	}

	public void UnRegisterDataChange(Action callback) {
		dataChangeCallback -= callback;
	}

	public void SaveData() {
		onDataChanged (data);
		dataChangeCallback ();
	}
}
}
