/*
 * Contract for persistable objects: an Identifier key, adding data to a list, applying data back,
 * and change callbacks.
 */
using System;
using System.Collections.Generic;

namespace ValsaNex.DataPersistence
{
	public interface IDataObj
	{
		string Identifier();
		void AssembleData(List<object> data);
		void ApplyData(object data);
		void RegisterDataChange(Action callback);
		void UnRegisterDataChange(Action callback);
	}
}
