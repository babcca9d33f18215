/*
 * Helpers for IDataObj. ApplyAllData passes each list item to ApplyData in order and does nothing
 * for a null list. AttemptApplyData returns data cast to T when IsOfType accepts it, and otherwise
 * returns original.
 */
#region Packages 

using System.Collections.Generic;

#endregion

namespace ValsaNex.DataPersistence
{
    public static class IDataObjExtensionMethods
    {
        public static void ApplyAllData(this IDataObj dataObj, List<object> applyData)
        {
            if (applyData != null)
            {
                for (int i = 0; i < applyData.Count; i++)
                {
                    dataObj.ApplyData(applyData[i]);
                }
            }
        }

        public static T AttemptApplyData<T>(this IDataObj dataObj, T original, object data)
        {
            if (data.IsOfType(typeof(T)))
            {
                original = (T)data;
            }
            return original;
        }
    }

}
