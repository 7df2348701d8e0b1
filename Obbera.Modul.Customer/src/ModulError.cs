/*
 * Numbered codes for the import's failures: a missing or unreadable file, bad columns or rows,
 * folder choice, Access databases and Excel workbooks.
 */
namespace Obbera.Modul.Customer
{
	//	===========================================
	//	#### enum ModulError ####
	//	===========================================
	// Numbers of the module's messages: the text is the resource "Error.<number>".
	public enum ModulError
	{
		/// <summary>
		/// The codes run without gaps from 12001 to 12016, so a new code takes 12017 and no
		/// existing message lookup changes.
		/// </summary>
		ImportFileNotExist = 12001,
		ImportReadFile = 12002,
		ImportDuplicateColumn = 12003,
		ImportSameColumn = 12004,
		ImportNoRowFound = 12005,
		TooMuchRowsFound = 12006,
		ImportAbortFolder = 12007,
		ImportOnlyFolder = 12008,
		ImportAccessFail = 12009,
		ImportAccessWithoutUserID = 12010,
		ImportNoTableFound = 12011,
		ImportExcelBadVersion = 12012,
		ImportExcelFail = 12013,
		ImportExcelOpenFail = 12014,
		ImportExcelOffice = 12015,
		ImportExcelWithoutSheet = 12016
	}
}
