/*
 * Keeps a serializable list of DataContainer entries in step with a list of live IDataObj objects,
 * matched by Identifier(). LoadData updates each container from the first unclaimed object with
 * the same identifier. It then drops containers left without a match unless doNotClean is set, and
 * appends new containers for objects no container claimed. LoadSingleData does the same for one
 * object but never removes anything.
 */
#region Packages 

using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

#endregion

namespace ValsaNex.DataPersistence
{
    [Serializable]
    public class DataContainerList <T> where T : IDataObj
    {
        // data that gets passed in and out of DataManager //
        public List<DataContainer<T>> dataList;
        /// <summary>
        /// When true, LoadData keeps containers that found no matching object instead of removing
        /// them.
        /// </summary>
        public bool doNotClean;

        // Functions ====================================================================== //

        #region Load/Save File

        public static DataContainerList<T> LoadData(DataContainerList<T> self, List<T> dataObjects)
        {
            if (self == null) { self = new DataContainerList<T>(); }
            self.LoadData(dataObjects);
            return self;
        }

        public void LoadData(List<T> dataObjects)
        {
            if (this.dataList == null) { this.dataList = new List<DataContainer<T>>(); }
            // Indices into dataObjects already given to a container, so each object is matched at
            // most once even if several containers share its identifier.
            List<int> foundObjects = new List<int>(); // a list to track found indecies
            for (int i = 0; i < dataList.Count; i++)
            {
                // data we want to load
                DataContainer<T> curData = dataList[i];
                bool hasData = false;

                for (int a = 0; a < dataObjects.Count; a++)
                {
                    // our loaded object array now
                    if (!foundObjects.Contains(a))
                    {
                        if (dataObjects[a].Identifier() == curData.identifier)
                        {
                            curData.LoadData(dataObjects[a]);
                            hasData = true;
                            foundObjects.Add(a);
                            break;
                        }
                    }
                }

                // when we don't load data we clean it out (pretty much the object has been destroyed and should no longer be referenced)
                if (!hasData && doNotClean == false)
                {
                    // Stepping i back after RemoveAt makes the loop visit the entry that shifted
                    // into this slot.
                    dataList.RemoveAt(i);
                    i--;
                }
            }

            // add extra data in we missed
            if (dataObjects.Count > foundObjects.Count)
            {
                // Example: containers A and B with objects B and C. B is updated, A is removed
                // unless doNotClean is set, and C is the one unclaimed index, so it gets a new
                // container appended.
                for (int i = 0; i < dataObjects.Count; i++)
                {
                    if (!foundObjects.Contains(i))
                    {
                        DataContainer<T> newData = new DataContainer<T>();
                        dataList.Add(newData);
                        newData.LoadData(dataObjects[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when an existing container with the object's identifier was updated, and
        /// false when a new container had to be appended for it.
        /// </summary>
        public bool LoadSingleData(T dataObj)
        {
            if (this.dataList == null) { this.dataList = new List<DataContainer<T>>(); }
            bool found = false;
            for (int i = 0; i < dataList.Count; i++)
            {
                // data we want to load
                DataContainer<T> curData = dataList[i];
                if (dataObj.Identifier() == curData.identifier)
                {
                    curData.LoadData(dataObj);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                DataContainer<T> newData = new DataContainer<T>();
                dataList.Add(newData);
                newData.LoadData(dataObj);
            }
            return found;
        }

        #endregion
    }
}
