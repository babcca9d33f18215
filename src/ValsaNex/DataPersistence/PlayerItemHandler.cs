using ValsaNex.DataPersistence;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.DataPersistence {
//▪ For declaring save file data! Doesn't have to be nested (in this case inside the behaviour class), could be its own class or a scriptable.
public class PlayerItemHandler : DataObjBehaviour<PlayerItemHandler.ItemListData> {

	[System.Serializable]
	public class ItemListData {
		public int coins;
		public float maxCarryWeight;
		public List<ItemData> items;
	}

	[System.Serializable]
	public class ItemData {
		public string name;
		public int coins;
		public float weight;
	}

	[EditorButton]
	public void SaveItemData() {
		if(Application.isPlaying) {
			SaveData();
		}
	}
}
}
