/*
 * Keeps one data object's stored values: the first load fills an empty list from the object, and
 * later loads apply the stored list back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ValsaNex.DataPersistence {
	[Serializable]
	public class DataContainer<T> where T : IDataObj {
		public List<object> data;
		public string identifier;

		/// <summary>
		/// Creates the container when null, so callers must keep the returned reference.
		/// </summary>
		public static DataContainer<T> LoadData(DataContainer<T> self, T dataObj) {
			if (self == null) {
				self = new DataContainer<T> ();
			}

			self.LoadData (dataObj);
			return self;
		}

		public void LoadData (T dataObj) {
			identifier = dataObj.Identifier ();

			if (data == null) {
				data = new List<object> ();
				dataObj.AssembleData (data);
			} else {
				dataObj.ApplyAllData (data);
			}
		}
	}
}
