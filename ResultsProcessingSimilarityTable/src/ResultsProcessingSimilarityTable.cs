/*
 * Expands a list of image matches using a similarity table. Each input match is copied to the
 * output, and every table row whose first name equals the match's image name adds one more match.
 * That match carries the row's second name and ID, a score scaled by the row's percentage, and the
 * original match's geometry and keys. The table is loaded from a tab-separated file (short or long
 * layout) or passed in as lists, and must be set before getResults is called.
 */
using System;
using System.Collections.Generic;
using System.IO;


using Peldador.TransApplet80.Results_1N80;
using Peldador.TransApplet80;

namespace Peldador.TransApplet80.ResultsProcessingSimilarityTable
{

	//============================
	public class ResultsProcessingSimilarityTable : I_ResultsProcessingSimilarityTable
	{


		/// <summary>
		/// Parallel lists with one entry per table row; a row is the same index in every list, and
		/// abScore holds a percentage.
		/// </summary>
		private List<string> ID_Record = null;
		private List<string> nameA = null;
		private List<string> nameB = null;
		private List<string> pathB = null;
		private List<string> idB = null;

		private List<int> abScore = null;

		/// <summary>
		/// Replaces every list with an empty one, so that reloading a file starts a new table
		/// instead of appending to the old one.
		/// </summary>
		private bool init()
		{
			ID_Record = new List<string>();
			nameA = new List<string>();
			nameB = new List<string>();
			pathB = new List<string>();
			idB = new List<string>();
			abScore = new List<int>();
			return true;
		}

		/// <summary>
		/// Each line holds four tab-separated fields: record ID, first name, second name and
		/// percentage.
		/// </summary>
		public bool setListShort(string fileName)
		{
			StreamReader streamReader = null;
			try
			{
				init();
				streamReader = new StreamReader(fileName);
				string sRecord = "";
				while (streamReader.Peek() != -1)
				{
					sRecord = streamReader.ReadLine();
					string[] sArray = sRecord.Split('\t');
					{
						ID_Record.Add(sArray[0]);
						nameA.Add(sArray[1]);
						nameB.Add(sArray[2]);
						// "." tells getResults to use the path of the input match instead of a
						// stored path.
						pathB.Add(".");
						// The ID is the second name without its last extension: "cat.jpg" gives
						// "cat", "a.b.png" gives "a.b", and "cat" stays "cat".
						int lastInd = sArray[2].LastIndexOf(".");
						string sID = "";
						if (lastInd < 0)
							sID = sArray[2];
						else
							sID = sArray[2].Substring(0, lastInd);
						idB.Add(sID);
						// A line with fewer fields or a non-numeric percentage throws here, and
						// the catch returns false while keeping the rows read so far.
						abScore.Add(int.Parse(sArray[3]));
					}
				}
				streamReader.Close();
			}
			catch
			{
				if (streamReader != null) streamReader.Close();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each line holds six tab-separated fields: record ID, first name, second name, path, ID
		/// and percentage.
		/// </summary>
		public bool setListLong(string fileName)
		{
			StreamReader streamReader = null;
			try
			{
				init();
				streamReader = new StreamReader(fileName);
				string sRecord = "";
				while (streamReader.Peek() != -1)
				{
					sRecord = streamReader.ReadLine();
					string[] sArray = sRecord.Split('\t');
					{
						ID_Record.Add(sArray[0]);
						nameA.Add(sArray[1]);
						nameB.Add(sArray[2]);
						pathB.Add(sArray[3]);
						idB.Add(sArray[4]);
						abScore.Add(int.Parse(sArray[5]));
					}
				}
				streamReader.Close();
			}
			catch
			{
				if (streamReader != null) streamReader.Close();
				return false;
			}
			return true;
		}

		/// <summary>
		/// The lists must be parallel and equally long; they are used by reference rather than
		/// copied, and ID_Record is left as it was.
		/// </summary>
		public bool setList(List<string> nameA1, List<string> nameB1, List<string> pathB1, List<string> idB1, List<int> abScore1)
		{
			if (nameA1 == null)
				return false;
			else
			{
				nameA = nameA1;
				nameB = nameB1;
				pathB = pathB1;
				idB = idB1;
				abScore = abScore1;
				return true;
			}
		}

		/// <summary>
		/// Rebuilt from scratch on every getResults call.
		/// </summary>
		private Results_1N out70 = null;

		/// <summary>
		/// The output lists each input match first, followed by the extra matches produced from it.
		/// </summary>
		public Results_1N getResults(Results_1N r)
		{
			out70 = null;
			out70 = new Results_1N();
			int n = r.getNumberOfMatches();
			for (int ind = 0; ind < n; ind++)
			{
				out70.addScore(r.getScore(ind));
				out70.addImagePath(r.getImagePath(ind));
				out70.addImageName(r.getImageName(ind));
				out70.addImageID(r.getImageID(ind));
				out70.addX(r.getX(ind));
				out70.addY(r.getY(ind));
				out70.addW(r.getW(ind));
				out70.addH(r.getH(ind));
				out70.addR(r.getR(ind));
				out70.addKey0(r.getKey0(ind));
				out70.addKey1(r.getKey1(ind));
				out70.addKey2(r.getKey2(ind));
				out70.addKey3(r.getKey3(ind));
				out70.addKey4(r.getKey4(ind));
				out70.addKey5(r.getKey5(ind));
				out70.addKey6(r.getKey6(ind));
				out70.addKey7(r.getKey7(ind));
				out70.addKey8(r.getKey8(ind));
				out70.addKey9(r.getKey9(ind));
				// This fills matchIndexList, which the loop below reads before the next call
				// replaces it.
				bool isFound = findIndexForTheCurrentName(r.getImageName(ind), nameA);
				if (isFound)
				{
					// The input score must be an integer string, or int.Parse throws.
					int nCurrentScore = int.Parse(r.getScore(ind));
					for (int k = 0; k < matchIndexList.Count; k++)
					{
						int ind1 = matchIndexList[k];
						int nPercentScore = abScore[ind1];
						// Integer division truncates: score 80 at 50 percent gives 40, and score
						// 75 at 33 percent gives 2475 / 100 = 24.
						int nOut = nCurrentScore * nPercentScore / 100;
						out70.addScore(nOut + "");
						if (pathB[ind1].Equals("."))
							out70.addImagePath(r.getImagePath(ind));
						else
							out70.addImagePath(pathB[ind1]);
						out70.addImageName(nameB[ind1]);
						out70.addImageID(idB[ind1]);
						out70.addX(r.getX(ind));
						out70.addY(r.getY(ind));
						out70.addW(r.getW(ind));
						out70.addH(r.getH(ind));
						out70.addR(r.getR(ind));
						out70.addKey0(r.getKey0(ind));
						out70.addKey1(r.getKey1(ind));
						out70.addKey2(r.getKey2(ind));
						out70.addKey3(r.getKey3(ind));
						out70.addKey4(r.getKey4(ind));
						out70.addKey5(r.getKey5(ind));
						out70.addKey6(r.getKey6(ind));
						out70.addKey7(r.getKey7(ind));
						out70.addKey8(r.getKey8(ind));
						out70.addKey9(r.getKey9(ind));
					}
				}
			}
			return out70;
		} //getResults

		/// <summary>
		/// Works like getResults(r), except that extra matches scoring below the threshold are
		/// dropped; the copied original matches are always kept.
		/// </summary>
		public Results_1N getResults(Results_1N r, int threshold)
		{
			out70 = null;
			out70 = new Results_1N();
			int n = r.getNumberOfMatches();
			for (int ind = 0; ind < n; ind++)
			{
				out70.addScore(r.getScore(ind));
				out70.addImagePath(r.getImagePath(ind));
				out70.addImageName(r.getImageName(ind));
				out70.addImageID(r.getImageID(ind));
				out70.addX(r.getX(ind));
				out70.addY(r.getY(ind));
				out70.addW(r.getW(ind));
				out70.addH(r.getH(ind));
				out70.addR(r.getR(ind));
				out70.addKey0(r.getKey0(ind));
				out70.addKey1(r.getKey1(ind));
				out70.addKey2(r.getKey2(ind));
				out70.addKey3(r.getKey3(ind));
				out70.addKey4(r.getKey4(ind));
				out70.addKey5(r.getKey5(ind));
				out70.addKey6(r.getKey6(ind));
				out70.addKey7(r.getKey7(ind));
				out70.addKey8(r.getKey8(ind));
				out70.addKey9(r.getKey9(ind));
				bool isFound = findIndexForTheCurrentName(r.getImageName(ind), nameA);
				if (isFound)
				{
					int nCurrentScore = int.Parse(r.getScore(ind));
					for (int k = 0; k < matchIndexList.Count; k++)
					{
						int ind1 = matchIndexList[k];
						int nPercentScore = abScore[ind1];
						int nOut = nCurrentScore * nPercentScore / 100;
						// With threshold 50, score 80 at 50 percent gives 40, so that entry is
						// skipped.
						if (nOut < threshold)
							continue;
						out70.addScore(nOut + "");
						if (pathB[ind1].Equals("."))
							out70.addImagePath(r.getImagePath(ind));
						else
							out70.addImagePath(pathB[ind1]);
						out70.addImageName(nameB[ind1]);
						out70.addImageID(idB[ind1]);
						out70.addX(r.getX(ind));
						out70.addY(r.getY(ind));
						out70.addW(r.getW(ind));
						out70.addH(r.getH(ind));
						out70.addR(r.getR(ind));
						out70.addKey0(r.getKey0(ind));
						out70.addKey1(r.getKey1(ind));
						out70.addKey2(r.getKey2(ind));
						out70.addKey3(r.getKey3(ind));
						out70.addKey4(r.getKey4(ind));
						out70.addKey5(r.getKey5(ind));
						out70.addKey6(r.getKey6(ind));
						out70.addKey7(r.getKey7(ind));
						out70.addKey8(r.getKey8(ind));
						out70.addKey9(r.getKey9(ind));
					}
				}
			}
			return out70;
		} //getResults

		private List<int> matchIndexList = null;

		/// <summary>
		/// Stores the index of every exact, case-sensitive match in matchIndexList. Duplicate names
		/// in the table give several indexes, and a null or empty list gives none.
		/// </summary>
		private bool findIndexForTheCurrentName(string sCurrentname, List<string> AList)
		{
			matchIndexList = null;
			matchIndexList = new List<int>();
			if (AList == null)
				return false;
			if (AList.Count == 0)
				return false;
			int n = AList.Count;
			for (int ind = 0; ind < n; ind++)
			{
				string value = AList[ind];
				if (sCurrentname.Equals(value))
					matchIndexList.Add(ind);
			}
			if (matchIndexList.Count == 0)
				return false;
			return true;

		} //findIndexForTheCurrentName



	} //ResultsProcessingSimilarityTable


	/// <summary>
	/// The threshold overload of getResults is only on the class, not on this interface.
	/// </summary>
	public interface I_ResultsProcessingSimilarityTable
	{
		Results_1N getResults(Results_1N r);
		bool setList(List<string> nameA, List<string> nameB
			, List<string> pathB, List<string> idB, List<int> abScore);
		bool setListShort(string fileName);
		bool setListLong(string fileName);
	} //I_ResultsProcessingSimilarityTable

} //namespace
