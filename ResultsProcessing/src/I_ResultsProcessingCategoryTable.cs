using System;
using System.Collections.Generic;
using Peldador.TransApplet80.Results_1N80;
namespace Peldador.TransApplet80.ResultsProcessing
{
	/// <summary>
	/// Interface I_ResultsProcessingCategoryTable is the interface
	/// for creat the ResultsProcessingCategoryTable object.
	/// </summary>
	public interface I_ResultsProcessingCategoryTable
	{
		/// <summary>
		/// nameA and category are read by position, so entry i of each describes the same image.
		/// </summary>
		Boolean setList(List<string> nameA, List<int> category);
		Boolean setList(String fileName);
		/// <summary>
		/// Returns -1 when the name is not in the table.
		/// </summary>
		int getCategory(string s);
		Results_1N getResults(Results_1N r, int category);
	}
}
