/*
 * Removes matches from a result set when the pair (key name, image name) appears in an error table
 * of nameA/nameB pairs. The table comes either from a tab-separated file of ID, nameA and nameB
 * per line, or from two lists passed in by the caller. getResults asks isError about each match's
 * image name and copies the entries that are not flagged into a new Results_1N. Until one of the
 * setList overloads has run, isError finds no errors, so nothing is removed.
 */
using System.Collections.Generic;
using System.IO;
using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.ResultsProcessing
{
    public class ResultsProcessingErrorTable : I_ResultsProcessingErrorTable
    {

        List<string> ID_Record = null;


        /// <summary>
        /// Entry i of nameA and entry i of nameB form one table pair.
        /// </summary>
        List<string> nameA = null;
        List<string> nameB = null;

        Results_1N out70 = null;
        /// <summary>
        /// Called at the start of each file load, so a reload replaces the previous table instead
        /// of adding to it.
        /// </summary>
        private bool init()
        {
            ID_Record = new List<string>();
            nameA = new List<string>();
            nameB = new List<string>();

            return true;
        }

        public bool setList(string fileName)
        {
            StreamReader reader = null;
            
            try
            {

                init();
            
            reader = new StreamReader(fileName);
            string fileString = "";

            while (reader.Peek() != -1)
            {

                fileString = reader.ReadLine();

                
                // A line with fewer than three tab fields throws here. The catch block then
                // returns false and keeps the rows read so far, which can leave nameA one entry
                // longer than nameB.
                string[] stringArray = fileString.Split('\t');

               ID_Record.Add(stringArray[0]);
               

               nameA.Add(stringArray[1]);
               nameB.Add(stringArray[2]);
                
            }
            
            reader.Close();
            
            }

            catch
            {
              if (reader != null)
              {
                  reader.Close();
              }

              return false;

            }

            return true;
        }

        public bool isError(string sA, string sB)
        {

            int s1 = 0;
            int s2 = 0;
            int i = 0;
            bool b1, b2;

            if (nameA == null)
            {
                return false;
            }

            if (nameB == null)
            {
                return false;
            }

            s1 = nameA.Count;
            s2 = nameB.Count;

            if (s1 == 0)
            {
                return false;
            }

            // If the list lengths differ, every query returns false.
            if (s1 != s2)
            {
                return false;
            }

            for (i = 0; i < s1; i++)
            {


                // Uses case-sensitive ordinal equality; a null sA throws.
                b1 = sA.Equals(nameA[i]);
                b2 = sB.Equals(nameB[i]);

                if (b1 && b2)
                {
                    return true;
                }
            }

            return false;
        }

        public bool setList(List<string> nameA1, List<string> nameB1)
        {

            if (nameA1 == null)
            {
                return false;
            }

            if (nameB1 == null)
            {
                return false;
            }


            // Stores the caller's lists by reference, so later changes to them alter the lookups.
            nameA = nameA1;
            nameB = nameB1;


            return true;

        }

		public Results_1N getResults(Results_1N r, string keyName)
		{

			out70 = null;
			// Each call builds a new result object; out70 only keeps the latest one.
			out70 = new Results_1N();

			int size = r.getNumberOfMatches();

			string s = "";

			for (int i = 0; i < size; i++)
			{

				s = r.getImageName(i);

				bool b = isError(keyName, s);


				if (!b)
				{

					// Every field is copied at the same index i, which keeps the kept entries
					// aligned across all lists.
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


	}


    //######################################################

    interface I_ResultsProcessingErrorTable
    {
        bool setList(List<string> nameA, List<string> nameB);
        bool setList(string fileName);
        bool isError(string sA, string sB);

        Results_1N getResults(Results_1N r, string keyName);
        


    }
}
