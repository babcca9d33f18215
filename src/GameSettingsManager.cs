/*
 * Keeps one GameData instance in sync with a pretty-printed JSON file under Unity's persistent
 * data path. Awake builds the path and loads the file, or writes fresh defaults when no file
 * exists.
 */
using UnityEngine;
using System.IO;

public class GameSettingsManager : Singleton<GameSettingsManager>
{
	
    public GameData Settings;
	private static string _filename = "Gamesettings.json";
	private static string _filePath;

	private void Awake()
	{
		// SaveSettings and LoadSettings both use this static path, so they need Awake to have run
		// first.
		_filePath = Path.Combine(Application.persistentDataPath, _filename);
		Debug.Log("saving settings to: " + _filePath);
		if (!LoadSettings())
		{
			Settings = new GameData();
			SaveSettings();
		}
		print(Settings.MasterVolume);
	}

	public void SaveSettings()
	{
		string dataAsJson = JsonUtility.ToJson(Settings, true);
		File.WriteAllText(_filePath, dataAsJson);
	}

	public bool LoadSettings()
	{
		if (File.Exists(_filePath))
		{
			string loadedDataAsJson = File.ReadAllText(_filePath);
			Settings = JsonUtility.FromJson<GameData>(loadedDataAsJson);
			return true;
		}

		return false;

	}


}
