/*
 * Contract for error correction tables bound to a handle set through SetHandle. A table is loaded
 * from an ErrorCorrTable object, and unloading, enabling, disabling and status queries then name
 * the table by its number.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
	public interface IMMCErrorCorr
	{
		//
		// Methods
		//
		void SetHandle(int handle);
		int GetHandle ();
		int LoadErrorCorrTable (ErrorCorrTable corrTable);
		int UnloadErrorCorrTable (NC_ERROR_TABLE_NUMBER eTableNumber);
		int EnableErrorCorrTable (NC_ERROR_TABLE_NUMBER eTableNumber);
		int DisableErrorCorrTable (NC_ERROR_TABLE_NUMBER eTableNumber);
		/// <summary>
		/// One status overload fills a single args object, while the other returns the enabled and
		/// loaded flags as bytes plus the file name.
		/// </summary>
		int GetErrorTableStatus (NC_ERROR_TABLE_NUMBER tableNumber, out ErrorTableStatusOutArgs tableStatus);
		int GetErrorTableStatus (NC_ERROR_TABLE_NUMBER tableNumber, out byte isEnabled, out byte isLoaded, out string fileName);
	}
}
