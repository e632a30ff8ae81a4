#region usages


#endregion usages

namespace AlraLio.Compression
{
	/// <summary>
	/// Represents an archiver that can extract and compress.
	/// </summary>
	interface IArchiver
	{
		/// <summary>
		/// Compresses the file or folder given.
		/// </summary>
		/// <param name="toCompress">the file/folder to compress</param>
		/// <param name="compressedFilename">the resulting file</param>
		void compress(string toCompress, string compressedFilename);
		/// <summary>
		/// Extracts the file given in the directory given.
		/// </summary>
		/// <param name="toExtract">the file to extract</param>
		/// <param name="destinationFolder">the folder to extract to</param>
		void extract(string toExtract, string destinationFolder);
	}
}
