namespace ValsaNex.DataPersistence
{
	/// <summary>
	/// makes saving and loading DataFiles much more modular
	/// </summary>
	public interface IDataPersister
	{
		string FileExtension();
		/// <summary>
		/// Load and Save are generic, and T must be DataFile or a subclass.
		/// </summary>
		T Load<T>(string path, T dataFile) where T : DataFile; //returns T
		void Save<T> (string path, T dataFile) where T : DataFile;
	}
}
