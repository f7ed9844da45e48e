/*
 * Maps image names to integer categories using parallel lists, filled either from a tab-separated
 * file or from caller lists, and uses that table to filter a Results_1N. getResults calls
 * getCategory for each match's image name and copies every field of the matches whose category
 * equals the requested one into a new Results_1N. The table must be filled before filtering, since
 * an empty table gives -1 for every name.
 */
using System;
using System.Collections.Generic;
using Peldador.TransApplet80.Results_1N80;
namespace Peldador.TransApplet80.ResultsProcessing
{
	/// <summary>
	///	ResultsProcessingCategoryTable is THE class implementation of
	///	interface I_ResultsProcessingCategoryTable.
	/// </summary>
	public class ResultsProcessingCategoryTable : I_ResultsProcessingCategoryTable
	{
		/// <summary>
		///	initializes the internal data structure
		/// </summary>
		private Boolean init()
		{
			ID_Record = new List<string>();
			nameA = new List<string>();
			category = new List<int>();
			return true;
		}
		/// <summary>
		///
		/// interface methods
		///
		/// </summary>
		public Boolean setList(String fileName)
		{
			System.IO.StreamReader file = null;
			try
			{
				init();
				file = new System.IO.StreamReader(fileName);
				string line="";				
				while (file.Peek() != -1)
				{
					line = file.ReadLine();
					// Each line needs at least three tab-separated fields, for example "a\tcat\t3"
					// adds ID "a", name "cat", category 3; a short line or non-integer third field
					// throws, and the catch returns false with the lines read so far kept.
					string[] tmp=line.Split(new char[]{'\t'});
					ID_Record.Add(tmp[0]);
					nameA.Add(tmp[1]);
					category.Add(int.Parse(tmp[2]));
				}
				file.Close();
			}
			catch
			{
				if (file != null) file.Close();
				return false;
			}
			return true;
		}

		//Return: -1 no name found UNKNOWN CATEGORY
		// 1.......N
		public int getCategory(string s)
		{
			if (nameA == null) return -1;
			int n = nameA.Count;
			if (n == 0) return -1;
			for (int i = 0; i < n; i++)
			{
				// Comparison is exact and case-sensitive, and the first matching entry wins when
				// names repeat.
				if (s.Equals(nameA[i])) return category[i];
			}
			return -1;
		}
		public Boolean setList(List<string> nameA1, List<int> category1)
		{
			if (nameA1 == null) return false;
			// The caller's lists are stored by reference, and ID_Record is left unchanged.
			nameA = nameA1;
			category = category1;
			return true;
		}

		public Results_1N getResults(Results_1N r, int category)
		{
			out70 = null;
			out70 = new Results_1N();
			int n = r.getNumberOfMatches();
			int c;

			for (int i = 0; i < n; i++)
			{
				c = getCategory(r.getImageName(i));
				// Asking for category -1 selects the matches whose names are absent from the
				// table.
				if (c == category)
				{
					out70.addScore(r.getScore(i));
					out70.addImagePath(r.getImagePath(i));
					out70.addImageName(r.getImageName(i));
					out70.addImageID(r.getImageID(i));
					out70.addX(r.getX(i));
					out70.addY(r.getY(i));
					out70.addW(r.getW(i));
					out70.addH(r.getH(i));
					out70.addR(r.getR(i));
					out70.addKey0(r.getKey0(i));
					out70.addKey1(r.getKey1(i));
					out70.addKey2(r.getKey2(i));
					out70.addKey3(r.getKey3(i));
					out70.addKey4(r.getKey4(i));
					out70.addKey5(r.getKey5(i));
					out70.addKey6(r.getKey6(i));
					out70.addKey7(r.getKey7(i));
					out70.addKey8(r.getKey8(i));
					out70.addKey9(r.getKey9(i));
				}
			}
			return out70;
		}

		List<string> ID_Record = null; 	// starting from 0	
		List<string> nameA = null;//starting from 0	
		List<int> category = null; 	// starting from 0	

		Results_1N out70 = null; 	//return from getResults
	}
}
