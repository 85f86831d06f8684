using System.Collections.Generic;
using System.IO;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XpaHandler;
using Jalvetia.Econ.Core.Utilities;
using galvitix.econ.Core.Utilities;

namespace Core.Logic.XPAHandler.Logic
{
	/// <summary>
	/// Handles whole content of XPA file.  
	/// 
	/// In order to show, validate and edit provided file, the content of the file
	/// is parsed into series of well defined data chunks. This chunks have fixed pattern
	/// and can be accessed by provided lists and methods. By being able to access
	/// the content of the XPA file, it can be easily shown, modified, validated and saved.	
	/// </summary>
	public class XpaProvider
	{
		#region public properties and fields
		public event XpaErrorMessageEvent OnXpaErrorMessage;

		/// <summary>
		/// List of file chunks
		/// </summary>
		public List<SpecificDataBlock> GetSpecificDataBlockList { get { return _specificDataBlock; } }

		/// <summary>
		/// Provides access to Header Data Block
		/// </summary>
		public XpaHeaderDataBlock HeaderDataBlock
		{
			get { return _headerDataBlock; }
			set { _headerDataBlock = value; }
		}

		/// <summary>
		/// Provides access to Factory Default Header Data Block
		/// </summary>
		public XpaFactoryDefaultsHeaderDataBlock FactoryHeaderDataBlock
		{
			get { return _factoryHeaderDataBlock; }
			set { _factoryHeaderDataBlock = value; }
		}
		/// <summary>
		/// Provides access to Header Data Block
		/// </summary>
		public XphHeaderDataBlock XphHeaderDataBlock
		{
			get { return _xph_headerDataBlock; }
			set { _xph_headerDataBlock = value; }
		}
		/// <summary>
		/// List of xpa elements (restricted to ConcreteDataBlock).
		/// </summary>
	
		public List<ConcreteDataBlock> MetaDataList { get; private set; }

		
		public List<ConcreteDataBlock> MonitorMetaDataList { get; private set; }



		/// <summary>
		/// List of help texts
		/// </summary>
		public List<TextDataBlock> HelpTextList { get; private set; }

		/// <summary>
		/// List of guid texts
		/// </summary>
		public List<TextDataBlock> GuidTextList { get; private set; }

		public List<ByteArrayDataBlock> ByteArrayList { get; private set; }

		/// <summary>
		/// List of xpa element (restricted to ConcreteDataBlock)
		/// </summary>
		public List<ConcreteDataBlock> MenutreeList { get; private set; }

		/// <summary>
		/// List of xpa element (restricted to ConcreteDataBlock)
		/// </summary>
		public List<ConcreteDataBlock> DeviceDataList { get; private set; }

		/// <summary>
		/// List of xpa element (restricted to ConcreteDataBlock)
		/// </summary>
		public List<ConcreteDataBlock> ErrorTextList { get; private set; }

		/// <summary>
		/// List of xpa element (restricted to ConcreteDataBlock)
		/// </summary>
		public List<ConcreteDataBlock> ParamValueDataList { get; private set; }

		/// <summary>
		/// List of xpa element (restricted to ConcreteDataBlock)
		/// </summary>
		public List<ConcreteDataBlock> PatchParamValueDataList { get; private set; }

		/// <summary>
		/// List of xpa element (restricted to ConcreteDataBlock)
		/// </summary>
		public List<ConcreteDataBlock> MonitorValueDataList { get; private set; }

		public List<ConcreteDataBlock> MonitorTreeList { get; private set; }


		public List<ConcreteDataBlock> SeatPresetsStoreList { get; private set; }
		
		public static string GetDefaultFileXPAFileName
		{
			// The timestamp resolves to whole seconds ("eX1Parameter_" plus 14 digits), so two
			// saves in the same second get the same name and the second overwrites the first.
			get { return $"eX1Parameter_{System.DateTime.Now.ToString("yyyyMMddHHmmss")}.{"xpa"}"; }
		}
		public static string GetDefaultFileXPHFileName
		{
			get { return $"Photo_Album_{System.DateTime.Now.ToString("yyyyMMddHHmmss")}.{"xph"}"; }
		}


		/// <summary>
		/// DataBlock containing Exceptions
		/// </summary>
		public ConcreteDataBlock ExceptionsData { get; set; }

		/// <summary>
		/// Destination list of files
		/// </summary>
		public List<string> FileList
		{
			get { return _fileList; }
			set { _fileList = value; }
		}

		#endregion

		#region public methods

		/// <summary>
		/// Clears file list - should be called only when xpa file has been
		/// fully saved, and this instance will be reused
		/// </summary>
		public void Clear()
		{
			// Only the files to be packed are cleared; chunks and texts added through AddDataBlock
			// and AddTextDataBlock stay and are written by the next save.
			_fileDataBlockList.Clear();
		}

		/// <summary>
		/// Adds specific file datablock to be packed
		/// </summary>
		/// <param name="aDataBlock"></param>
		public void AddFileDataBlock(SpecificDataBlock aDataBlock)
		{
			_fileDataBlockList.Add(aDataBlock);
		}

		public void AddDataBlock(ConcreteDataBlock aDataBlock)
		{
			_chunks.Add(aDataBlock);
		}

		public void AddTextDataBlock(TextDataBlock aDataBlock)
		{
			_textData.Add(aDataBlock);
		}

		/// <summary>
		/// Adds file names, which will be packed.
		/// 
		/// This method prepares SpecificDataBlocks in _fileDataBlockList
		/// for packing. If you want to save xpa file after using this method,
		/// you have to call XpaFileCreate() method.
		/// </summary>
		/// <param name="aFileList">List of file names</param>
		public void AddFilesAsDataBlocks(List<string> aFileList)
		{
			_fileList = aFileList;
			FileDataBlocksCreate();
		}

		/// <summary>
		/// Saves XPA file - according to destination list and available datablacks.
		///  
		/// If filename is empty, used will be default generated filename.
		/// </summary>
		/// <param name="aFilename"></param>
		public bool XphFileCreate(string aFilename)
		{
			// Only an empty string is replaced by the default name. A null name reaches File.Open,
			// which throws; the exception is caught and reported.
			if (aFilename == string.Empty)
			{
				aFilename = GetDefaultFileXPHFileName;
			}
			try
			{
				XphFileSave(aFilename);
			}
			catch (System.Exception anX)
			{
				if (OnXpaErrorMessage != null)
				{
					OnXpaErrorMessage($"{"Could not create file"}: {aFilename} cause: {anX.Message}");
				}

				return false;
			}

			return true;
		}
		public bool XpaFileCreate(string aFilename)
		{
			if (aFilename == string.Empty)
			{
				aFilename = GetDefaultFileXPAFileName;
			}
			try
			{
				XpaFileSave(aFilename);
			}
			catch (System.Exception anX)
			{
				if (OnXpaErrorMessage != null)
				{
					OnXpaErrorMessage($"{"Could not create file"}: {aFilename} cause: {anX.Message}");
				}

				return false;
			}

			return true;
		}

		public bool XpaFileCreate(Stream aFileStream)
		{
		   // Unlike the file-name overload this does not catch exceptions; they reach the caller,
		   // and true is only returned when nothing was thrown.
		   XpaFileSave(aFileStream);
		   return true;
		}

		/// <summary>
		/// Extract (unpack) files from xpa file into specific folder.
		/// </summary>
		/// <param name="aXpaFileName">XPA file name</param>
		/// <param name="aDestinationPath">Destination path, to which files are extracted</param>
		public void ExtractFiles(string aXpaFileName, string aDestinationPath)
		{
			try
			{
				if (!ReadXpaFile(aXpaFileName))
				{
					if (OnXpaErrorMessage != null)
					{
						OnXpaErrorMessage($"{"Could not read file"}: {aXpaFileName}");
					}
					return;
				}
			}
			catch (System.Exception anX)
			{
				if (OnXpaErrorMessage != null)
				{
					OnXpaErrorMessage($"{"Could not read file"}: {aXpaFileName} cause: {anX.Message}");
				}
				return;
			}
			foreach (SpecificDataBlock aDataBlock in _specificDataBlock)
			{
				// Path.Combine returns SpecificName unchanged when it is rooted, so the name alone
				// can point outside aDestinationPath; the check below is what keeps extraction
				// inside it.
				string destinationFileName = Path.Combine(aDestinationPath, aDataBlock.SpecificName);
				if (!IsInsideFolder(aDestinationPath, destinationFileName))
				{
					if (OnXpaErrorMessage != null)
					{
						OnXpaErrorMessage($"{"Invalid file name"}: {aDataBlock.SpecificName}");
					}
					// A rejected entry is reported and skipped; the remaining entries are still
					// extracted.
					continue;
				}
				ExtractFile(aDataBlock.Data, destinationFileName);
			}
		}

		/// <summary>
		/// Load data from XPA file into XpaProvider class structure
		/// Provided file is parsed and loaded into separate chunks - DataBlock - it
		/// is then available via public interface.
		/// 
		/// If data looping and buffer reading is correctly implemented, parsing
		/// should never fail, otherwise XpaErrorMessage event will be thrown.	
		/// </summary>
		/// <param name="aXpaFileName">XPA file to be read</param>
		/// <returns>True if succeed, False otherwise</returns>
		public bool LoadDataFromFile(string aXpaFileName)
		{
			try
			{
				return ReadXpaFile(aXpaFileName);
			}
			catch (System.Exception anX)
			{
				if (OnXpaErrorMessage != null)
				{
					OnXpaErrorMessage($"{"Could not read file"}: {aXpaFileName} cause: {anX.Message}");
				}

				return false;
			}
		}

		public bool LoadDataFromStream(MemoryStream aStream)
		{
			try
			{
				return ReadXpaDataStream(aStream);
			}
			catch (System.Exception anX)
			{
				if (OnXpaErrorMessage != null)
				{
					OnXpaErrorMessage($"{"Could not read file content from stream"}: cause: {anX.Message}");
				}
				return false;
			}
		}

		public bool LoadDataFromRawData(byte[] aRawData)
		{
			try
			{
				return ReadXpa(aRawData);
			}
			catch (System.Exception anX)
			{
				if (OnXpaErrorMessage != null)
				{
					OnXpaErrorMessage($"{"Could not read raw data"}: cause: {anX.Message}");
				}
				return false;
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Prepares files for xpa archive, making SpecificDataBlock for each
		/// available file.
		/// </summary>
		private void FileDataBlocksCreate()
		{
			// The list is replaced, so blocks added earlier through AddFileDataBlock are
			// discarded.
			_fileDataBlockList = new List<SpecificDataBlock>();

			foreach (string path in _fileList)
			{
				if(!System.IO.File.Exists(path))
				{
					if (OnXpaErrorMessage != null)
					{
						OnXpaErrorMessage($"{"File not exists"}: {path}");
					}
					// Missing files are reported and skipped, and packing carries on with the
					// rest.
					continue;
				}
				byte[] buffer = System.IO.File.ReadAllBytes(path);

				SpecificDataBlock aBlock = new SpecificDataBlock
				{
					SpecificName = System.IO.Path.GetFileName(path),
					Data = buffer
				};
				aBlock.GetByteArray();

				_fileDataBlockList.Add(aBlock);
			}
		}

		/// <summary>
		/// Reads XPA file. 
		/// </summary>
		/// <param name="aFileName"> Path to the XPA</param>
		/// <returns>true if file is successfully read.</returns>
		private bool ReadXpaFile(string aFileName)
		{
			byte[] rawData = System.IO.File.ReadAllBytes(aFileName);
			return ReadXpa(rawData);
		}

		/// <summary>
		/// Reads XPA content from memory stream.
		/// </summary>
		/// <param name="aStream"></param>
		/// <returns></returns>
		private bool ReadXpaDataStream(MemoryStream aStream)
		{
			byte[] rawData = new byte[aStream.Length];
			aStream.Read(rawData, 0, rawData.Length);
			return ReadXpa(rawData);
		}

		/// <summary>
		/// Reads XPA file from byte array as rawData.
		/// </summary>
		/// <param name="aRawData">XPA file as a byte array </param>
		/// <returns>
		/// true if file is successfully read.
		/// If file fails to pass CRC check, method will return false.
		/// </returns>
		private bool ReadXpa(byte[] aRawData)
		{
			// Only the lists are reset for each read. Headers and ExceptionsData keep their
			// previous values when the new data holds no such block.
			InitializeDataBlockList();
			
			bool eofReached = false;
			int startIndex = 0;
			int endIndex = sizeof(uint);

			//while eof or error not occured
			while (!eofReached)
			{
				// The loop stops once the next length offset reaches the end of the data.
				// Exceptions from short or out-of-range reads are not caught here; the public load
				// methods catch them.
				if (endIndex < aRawData.Length)
				{
					// type
					uint dataBlockTypeAsUInt = System.BitConverter.ToUInt32(aRawData, startIndex);
					// Tags outside DataBlockTag still pass the CRC check but become UnknownBlock,
					// which AssignDataBlock ignores, so such blocks are skipped rather than
					// rejected.
					DataBlockTag tag = System.Enum.IsDefined(typeof(DataBlockTag), (DataBlockTag)dataBlockTypeAsUInt) ? (DataBlockTag)dataBlockTypeAsUInt : DataBlockTag.UnknownBlock; 
					// length
					uint dataBlockLength = System.BitConverter.ToUInt32(aRawData, endIndex);
					
					// chunk
					byte[] DataBlock = new byte[dataBlockLength];
					// The copy starts back at the type field, so the stored length counts the
					// whole block including its own type and length fields; each block must be at
					// least 16 bytes or reading the checksum at offset 12 throws.
					System.Buffer.BlockCopy(aRawData, endIndex - sizeof(uint), DataBlock, 0, (int)dataBlockLength);

					// The checksum field is zeroed before hashing because the stored CRC was
					// computed over the block with that field set to zero; hashing it unchanged
					// would never match.
					uint readChecksum = System.BitConverter.ToUInt32(DataBlock, 12);
					System.Buffer.BlockCopy(new byte[4], 0, DataBlock, 12, sizeof(uint)); // Clears the place of the checksum before calculating it.


					uint calculatedChecksum = Crc32.Compute(DataBlock);

					// Stops at the first bad block. Blocks read before it stay in the lists, so a
					// false result can leave the lists partly filled.
					if (readChecksum != calculatedChecksum)
					{
						return false;
					}

					AssignDataBlock(tag, DataBlock);

					// Advances past the block. For a first block of length 40, endIndex goes from
					// 4 to 44 and startIndex to 40, so the next type is read at 40 and its length
					// at 44.
					endIndex += (int)dataBlockLength;
					startIndex = endIndex - sizeof(uint);
				}
				else
				{
					eofReached = true;
				}
			}

			return true;
		}

		/// <summary>
		/// Assigns valid DataBlock receiving raw data by its type - from read xpa file.
		/// </summary>
		/// <param name="dataBlockTag"></param>
		/// <param name="aRawData"></param>
		private void AssignDataBlock(DataBlockTag dataBlockTag, byte[] aRawData)
		{
			// Header and SysErrorHistory blocks replace the stored value, so the last one in the
			// data wins. All other tags are appended to their lists.
			switch (dataBlockTag)
			{
				case DataBlockTag.XpaHeader:
					_headerDataBlock = new XpaHeaderDataBlock(aRawData);
					break;
				case DataBlockTag.XpaFactoryDefaultsHeader:
					_factoryHeaderDataBlock = new XpaFactoryDefaultsHeaderDataBlock(aRawData);
					break;
				case DataBlockTag.XphHeader:
					_xph_headerDataBlock = new XphHeaderDataBlock(aRawData);
					break;
				case DataBlockTag.Specific:
					_specificDataBlock.Add(new SpecificDataBlock(aRawData));
					break;
				case DataBlockTag.HelpText:
					TextDataBlock helpTextBlock = GetTextDataBlock(aRawData);
					HelpTextList.Add(helpTextBlock);
					break;
				case DataBlockTag.UiText:
					TextDataBlock guidTextBlock = GetTextDataBlock(aRawData);
					GuidTextList.Add(guidTextBlock);
					break;
				case DataBlockTag.MenuTree :
					ConcreteDataBlock menutreeBlock = GetConcreteDataBlock(aRawData);
					MenutreeList.Add(menutreeBlock);
					break;
				case DataBlockTag.DeviceData:
					ConcreteDataBlock deviceBlock = GetConcreteDataBlock(aRawData);
					DeviceDataList.Add(deviceBlock);
					break;
				case DataBlockTag.MetaData:
					ConcreteDataBlock metaDataBlock = GetConcreteDataBlock(aRawData);
					MetaDataList.Add(metaDataBlock);
					break;
				case DataBlockTag.MonitorMetaData:
					ConcreteDataBlock monitorMetaDataBlock = GetConcreteDataBlock(aRawData);
					MonitorMetaDataList.Add(monitorMetaDataBlock);
					break;
				case DataBlockTag.SeatPresetsStore:
					ConcreteDataBlock seatPresetsBlock = GetConcreteDataBlock(aRawData);
					SeatPresetsStoreList.Add(seatPresetsBlock);
					break;
				case DataBlockTag.ErrorText:
					ConcreteDataBlock errorTextBlock = GetConcreteDataBlock(aRawData);
					ErrorTextList.Add(errorTextBlock);
					break;
				case DataBlockTag.ParamValueData:
					ConcreteDataBlock paramValueBlock = GetConcreteDataBlock(aRawData);
					ParamValueDataList.Add(paramValueBlock);
					break;
				case DataBlockTag.PatchParamValueData:
					ConcreteDataBlock patchParamValueBlock = GetConcreteDataBlock(aRawData);
					PatchParamValueDataList.Add(patchParamValueBlock);
					break;
				case DataBlockTag.MonitorValueData:
					ConcreteDataBlock monitorValueBlock = GetConcreteDataBlock(aRawData);
					MonitorValueDataList.Add(monitorValueBlock);
					break;
				case DataBlockTag.MonitorTree:
					ConcreteDataBlock monitorTreeBlock = GetConcreteDataBlock(aRawData);
					MonitorTreeList.Add(monitorTreeBlock);
					break;
				
				case DataBlockTag.SysErrorHistory:
					ConcreteDataBlock exceptionDataBlock = GetConcreteDataBlock(aRawData);
					ExceptionsData = exceptionDataBlock;
					break;
				case DataBlockTag.ByteArraysValueData:
					ByteArrayDataBlock anArrayDataBlock = GetByteArrayDataBlock(aRawData);
					ByteArrayList.Add(anArrayDataBlock);
					break;
			}
		}

		public static ConcreteDataBlock GetConcreteDataBlock(byte[] aRawData)
		{
			ConcreteDataBlock dataBlock = new ConcreteDataBlock();
			dataBlock.GetHeaderData(aRawData);
			// Concrete blocks carry their payload from offset 16, just after the 16-byte header
			// that holds type, length and checksum.
			dataBlock.GetDataBuffer(aRawData, 16);
			return dataBlock;
		}

		private static TextDataBlock GetTextDataBlock(byte[] aRawData)
		{
			TextDataBlock dataBlock = new TextDataBlock(aRawData);
			// Text blocks carry their payload from offset 20, four bytes later than concrete
			// blocks.
			dataBlock.GetDataBuffer(aRawData, 20);
			return dataBlock;
		}


		private static ByteArrayDataBlock GetByteArrayDataBlock(byte[] aRawData)
		{
			var dataBlock = new ByteArrayDataBlock(aRawData);
			// Byte array blocks use the same 20-byte header offset as text blocks.
			dataBlock.GetDataBuffer(aRawData, 20);
			return dataBlock;
		}

		/// <summary>
		/// Initializes all data block lists
		/// </summary>
		public void InitializeDataBlockList()
		{
			HelpTextList = new List<TextDataBlock>();
			MenutreeList = new List<ConcreteDataBlock>();
			GuidTextList = new List<TextDataBlock>();
			DeviceDataList = new List<ConcreteDataBlock>();
			MetaDataList = new List<ConcreteDataBlock>();
			MonitorMetaDataList = new List<ConcreteDataBlock>();
			SeatPresetsStoreList = new List<ConcreteDataBlock>();
			ErrorTextList = new List<ConcreteDataBlock>();
			ParamValueDataList = new List<ConcreteDataBlock>();
			PatchParamValueDataList = new List<ConcreteDataBlock>();
			MonitorValueDataList = new List<ConcreteDataBlock>();
			MonitorTreeList = new List<ConcreteDataBlock>();
			_specificDataBlock = new List<SpecificDataBlock>();
			ByteArrayList = new List<ByteArrayDataBlock>();
		}

		/// <summary>
		/// Saves DataBlocks to XPA file
		/// </summary>
		/// <param name="aFileName"></param>
		private void XpaFileSave(string aFileName)
		{
			// FileMode.Create overwrites an existing file of the same name. Blocks are written as
			// header, chunks, texts, then packed files.
			using (BinaryWriter bw = new BinaryWriter(File.Open(aFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None)))
			{
				bw.Write(_headerDataBlock.GetByteArray());

				if (_chunks != null)
				{
					foreach (ConcreteDataBlock chunk in _chunks)
					{
						bw.Write(chunk.GetByteArray());
					}
				}

				if (_textData != null)
				{
					foreach (TextDataBlock text in _textData)
					{
						bw.Write(text.GetByteArray());
					}
				}
				if (_fileDataBlockList != null)
				{
					foreach (SpecificDataBlock text in _fileDataBlockList)
					{
						bw.Write(text.GetByteArray());
					}
				}
				bw.Close();
			}
		}

		private void XphFileSave(string aFileName)
		{
			using (BinaryWriter bw = new BinaryWriter(File.Open(aFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None)))
			{
				// XPH files contain only their header and the packed file blocks; chunks and texts
				// are not written.
				bw.Write(_xph_headerDataBlock.GetByteArray());

				if (_fileDataBlockList != null)
				{
					foreach (SpecificDataBlock text in _fileDataBlockList)
					{
						bw.Write(text.GetByteArray());
					}
				}
				bw.Close();
			}
		}

	   /// <summary>
	   /// Saves DataBlocks to the stream.
	   /// </summary>
	   /// <param name="aFileStream"></param>
		private void XpaFileSave(Stream aFileStream)
		{
			// Disposing the BinaryWriter also closes the caller's stream, so it cannot be used
			// after this call.
			using (BinaryWriter bw = new BinaryWriter(aFileStream))
			{
				bw.Write(_headerDataBlock.GetByteArray());
				// Only the stream save writes the factory defaults header; the file-name save
				// omits it.
				bw.Write(_factoryHeaderDataBlock.GetByteArray());

				if (_chunks != null)
				{
					foreach (ConcreteDataBlock chunk in _chunks)
					{
						bw.Write(chunk.GetByteArray());
					}
				}

				if (_textData != null)
				{
					foreach (TextDataBlock text in _textData)
					{
						bw.Write(text.GetByteArray());
					}
				}
				if (_fileDataBlockList != null)
				{
					foreach (SpecificDataBlock text in _fileDataBlockList)
					{
						bw.Write(text.GetByteArray());
					}
				}
				bw.Close();
			}
		}
		
		/// <summary>
		/// Checks whether the given path lies within the given folder.
		/// </summary>
		private static bool IsInsideFolder(string aFolder, string aPath)
		{
			// An empty folder means the current directory. Both paths are made absolute so that
			// ".." segments and rooted names are resolved before comparing.
			string folder = Path.GetFullPath(string.IsNullOrEmpty(aFolder) ? "." : aFolder);
			// The trailing separator stops a sibling folder that shares the prefix, such as "out"
			// and "outX", from counting as inside.
			if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				folder += Path.DirectorySeparatorChar;
			}
			return Path.GetFullPath(aPath).StartsWith(folder, System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Extracts file from content and puts it to specific location
		/// </summary>
		/// <param name="aDataBuffer">Content of the file</param>
		/// <param name="aFilename">Destination file path</param>
		private void ExtractFile(byte[] aDataBuffer, string aFilename)
		{
			// A block without data produces no file at all, not an empty file.
			if (aDataBuffer != null)
			{
				using (BinaryWriter bw = new BinaryWriter(File.Open(aFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None)))
				{
					bw.Write(aDataBuffer);
					bw.Close();
				}
			}
		}
		#endregion

		#region private fields

		//List of Datablocks, which keeps files to be packed into XPA file.
		private List<SpecificDataBlock> _fileDataBlockList = new List<SpecificDataBlock>();

		//List of files which are packed into XPA file
		private List<string> _fileList = new List<string>();

		//Header of XPA file
		private XpaHeaderDataBlock _headerDataBlock = new XpaHeaderDataBlock();

		private XpaFactoryDefaultsHeaderDataBlock
			_factoryHeaderDataBlock = new XpaFactoryDefaultsHeaderDataBlock();

		private XphHeaderDataBlock _xph_headerDataBlock = new XphHeaderDataBlock();

		//List of all data chunks
		private readonly List<ConcreteDataBlock> _chunks = new List<ConcreteDataBlock>();

		//List of all texts chunks
		private readonly List<TextDataBlock> _textData = new List<TextDataBlock>();

		//List of all files chunks		
		private List<SpecificDataBlock> _specificDataBlock = new List<SpecificDataBlock>();

		#endregion
	}
}
