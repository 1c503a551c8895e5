/*
 * Exposes a static property that forwards the formula-edit-mode check to RunMacroSynchronization.
 */
using ExcelDna.Integration.Extensibility;

namespace ExcelDna.Integration
{
	public static class SolranexHelper
	{
		public static bool IsInFormulaEditMode
		{
			get
			{
				return RunMacroSynchronization.IsInFormulaEditMode();
			}
		}
	}
}
