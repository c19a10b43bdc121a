/*
 * I/O error codes, Non 0 first, mostly named after .NET exception types, plus FileBrokenException,
 * TamperingWithData, unknown, PreFileNotFoundException and CantWriteException.
 */
namespace L2IO {
public enum L2IOERR
{
	Non,
	DirectoryNotFoundException,
	DriveNotFoundException,
	EndOfStreamException,
	FileLoadException,
	FileNotFoundException,
	PathTooLongException,
	IsolatedStorageException,
	FileBrokenException,
	IOException,
	TamperingWithData,
	unknown,
	PreFileNotFoundException,
	CantWriteException
}
}
