/*
 * Gives the values of several instrument boiler enums one common set of names for the system mask.
 * Each member takes its number from the matching source enum member, so a stored number means the
 * same in both types. Because the members come from different source enums, nothing here keeps two
 * of them from having equal numbers. Code should therefore compare numeric values rather than rely
 * on the name that ToString or a cast from uint returns.
 */
using ElnoRex;

namespace Obbera.Modul.HeatingSystem
{
	/// <summary>
	/// SystemMask's name for the values of the instrument's boiler enums (ElnoRex: BoilerFRGas,
	/// BoilerRule297, BoilerRule676, BoilerFROil, BoilerOilClass, BoilerFRSolid, EmissionDust,
	/// C3H8), so that the mask stores the values the details and the instruments read.
	/// </summary>
	internal enum typeTranslateValue : uint
	{
		/// <summary>
		/// Empty takes the gas enum's NotSet value. It is the only member here that stands for no
		/// selection, whichever source enum a field uses.
		/// </summary>
		Empty = BoilerFRGas.NotSet,

		ChaudGas1 = BoilerFRGas.ChaudGas1,
		ChaudGas2 = BoilerFRGas.ChaudGas2,
		ChaudGas3 = BoilerFRGas.ChaudGas3,
		ChaudGas4 = BoilerFRGas.ChaudGas4,
		ChaudGas5 = BoilerFRGas.ChaudGas5,
		ChaudGas6 = BoilerFRGas.ChaudGas6,
		ChaudGas7 = BoilerFRGas.ChaudGas7,
		ChaudGas8 = BoilerFRGas.ChaudGas8,
		ChaudGas9 = BoilerFRGas.ChaudGas9,

		ChaudGasClass1 = BoilerRule297.Class1,
		ChaudGasClass2 = BoilerRule297.Class2,
		ChaudGasClass3 = BoilerRule297.Class3,
		ChaudGasClass4 = BoilerRule297.Class4,
		ChaudGasClass5 = BoilerRule297.Class5,

		GasClass1 = BoilerRule676.Class1,
		GasClass2 = BoilerRule676.Class2,
		GasClass3 = BoilerRule676.Class3,

		ChaudOil1 = BoilerFROil.ChaudOil1,
		ChaudOil2 = BoilerFROil.ChaudOil2,
		ChaudOil3 = BoilerFROil.ChaudOil3,
		ChaudOil4 = BoilerFROil.ChaudOil4,
		ChaudOil5 = BoilerFROil.ChaudOil5,
		ChaudOil6 = BoilerFROil.ChaudOil6,
		ChaudOil7 = BoilerFROil.ChaudOil7,

		OilClass1 = BoilerOilClass.Class1,
		/// <summary>
		/// The name OilClass2 stands for the source member Class2_3.
		/// </summary>
		OilClass2 = BoilerOilClass.Class2_3,

		SolidRef1 = BoilerFRSolid.SolidRef1,
		SolidRef2 = BoilerFRSolid.SolidRef2,
		SolidRef3 = BoilerFRSolid.SolidRef3,
		SolidRef4 = BoilerFRSolid.SolidRef4,

		EmissionDust30 = EmissionDust.MG_30,
		EmissionDust45 = EmissionDust.MG_45,
		EmissionDust60 = EmissionDust.MG_60,
		EmissionDust75 = EmissionDust.MG_75,
		EmissionDust80 = EmissionDust.MG_80,
		EmissionDust200 = EmissionDust.MG_200,
		EmissionDust230 = EmissionDust.MG_230,
		EmissionDust250 = EmissionDust.MG_250,
		EmissionDust600 = EmissionDust.MG_600,

		C3H8_10 = C3H8.MG_10,
		C3H8_20 = C3H8.MG_20,
		C3H8_40 = C3H8.MG_40,
		C3H8_55 = C3H8.MG_55,
		C3H8_100 = C3H8.MG_100,
		C3H8_130 = C3H8.MG_130,
		C3H8_600 = C3H8.MG_600,
		C3H8_2500 = C3H8.MG_2500,
		C3H8_4000 = C3H8.MG_4000
	}
}
