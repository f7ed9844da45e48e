/*
 * Saves and loads a table of image records as a text file, kept as eight parallel ImageList80
 * lists (absolute path, ID, name, path, X, Y, W, H). save runs setData_1, getStatus_2, buildSB_3
 * and saveFile_4 in that order, and if any step fails it overwrites the file with "0". load runs
 * check_step1, loadData_step2 and setLists_step3, which parse a count line and eight lines per
 * record into string arrays and then into the lists. The fields fileName and sb are set by earlier
 * steps and read by later ones, so the steps only work in this order. Messages go to the
 * RichTextBox through Helper80.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections; //ArrayList
using System.Text;

namespace ImageFinder_Lite
{
	public class batchSave
	{
		private RichTextBox richTextBox1;
		/// <summary>
		/// Base directory that relToAbs puts in front of relative paths read from a file.
		/// </summary>
		internal string softwareDir1 = System.Windows.Forms.Application.StartupPath;
		
		/// <summary>
		/// Built by buildSB_3 and written by saveFile_4; it is null until buildSB_3 has run once.
		/// </summary>
		private StringBuilder sb;

		Peldador.TransApplet80.Helper80.Helper80 hp;
	
		/// <summary>
		/// Filled by loadData_step2 and handed to the lists by setLists_step3; each index is one
		/// record across all eight arrays.
		/// </summary>
		internal string[] imageAbsoultePath;
		internal string[] ImageID;
		internal string[] ImageName;
		internal string[] ImagePath;
		internal string[] ImageX;
		internal string[] ImageY;
		internal string[] ImageW;
		internal string[] ImageH;
	
		/// <summary>
		/// These start as new empty lists, but setData_1 replaces them with the caller's
		/// references, so after a save the getters and a later load work on the caller's own list
		/// objects.
		/// </summary>
		private Peldador.TransApplet80.ImageList80.ImageList80 imageAbsoultePathList = new Peldador.TransApplet80.ImageList80.ImageList80();
		private Peldador.TransApplet80.ImageList80.ImageList80 imageIDList = new Peldador.TransApplet80.ImageList80.ImageList80();
		private Peldador.TransApplet80.ImageList80.ImageList80 imageNameList = new Peldador.TransApplet80.ImageList80.ImageList80();
		private Peldador.TransApplet80.ImageList80.ImageList80 imagePathList = new Peldador.TransApplet80.ImageList80.ImageList80();
		private Peldador.TransApplet80.ImageList80.ImageList80 imageXList = new Peldador.TransApplet80.ImageList80.ImageList80();
		private Peldador.TransApplet80.ImageList80.ImageList80 imageYList = new Peldador.TransApplet80.ImageList80.ImageList80();
		private Peldador.TransApplet80.ImageList80.ImageList80 imageWList = new Peldador.TransApplet80.ImageList80.ImageList80();
		private Peldador.TransApplet80.ImageList80.ImageList80 imageHList = new Peldador.TransApplet80.ImageList80.ImageList80();

		private string fileNameBase = System.Windows.Forms.Application.StartupPath + "\\data\\gui70_";
		private string fileNameBase100 = System.Windows.Forms.Application.StartupPath + "\\data\\example\\gui70_";
		private string fileName = "";
		private string fileNameAbm80 = System.Windows.Forms.Application.StartupPath + "\\data\\abm80_";
		private string fileNameAbm80_100 = System.Windows.Forms.Application.StartupPath + "\\data\\example\\abm80_";

		public batchSave(RichTextBox r)
		{
			richTextBox1 = r;
			// Helper80 writes files and shows messages in the text box passed to the constructor.
			hp = new Peldador.TransApplet80.Helper80.Helper80(richTextBox1);
		}
		//////////////////////////////////////////////////////
		private bool setData_1
			(Peldador.TransApplet80.ImageList80.ImageList80 imageAbsoultePathList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageIDList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageNameList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imagePathList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageXList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageYList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageWList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageHList1,
			int fName)
		{
			// The file name is set before any list is checked, so save0 still knows which file to
			// overwrite when validation fails. For example, 5 gives StartupPath\data\gui70_5.txt
			// and 150 gives StartupPath\data\example\gui70_150.txt.
			if(fName<100)
{
			fileName = fileNameBase + fName + ".txt";
			}
			else
			{
			fileName = fileNameBase100 + fName + ".txt";
			}
            
            // Each list must be non-null and report getStatus() true. The first failure returns
            // false before any field is replaced, so the lists from the last good call stay in
            // place.
            if(imageAbsoultePathList1 == null)
            {
                return false;
            }
            if(!imageAbsoultePathList1.getStatus())
            {
                return false;
            }
            if(imageIDList1 == null)
            {
                return false;
            }
            if(!imageIDList1.getStatus())
            {
                return false;
            }
            if(imageNameList1 == null)
            {
                return false;
            }
            if(!imageNameList1.getStatus())
            {
                return false;
            }
            if(imagePathList1 == null)
            {
                return false;
            }
            if(!imagePathList1.getStatus())
            {
                return false;
            }
			if(imageXList1 == null)
            {
                return false;
            }
            if(!imageXList1.getStatus())
            {
                return false;
            }
			if(imageYList1 == null)
            {
                return false;
            }
            if(!imageYList1.getStatus())
            {
                return false;
            }
			if(imageWList1 == null)
            {
                return false;
            }
            if(!imageWList1.getStatus())
            {
                return false;
            }
			if(imageHList1 == null)
            {
                return false;
            }
            if(!imageHList1.getStatus())
            {
                return false;
            }
            
            
            
            // Only the references are stored, so later getFirst/getNext calls move the cursors of
            // the caller's lists.
            imageAbsoultePathList = imageAbsoultePathList1;
            imageIDList = imageIDList1; 
            imageNameList = imageNameList1;  
            imagePathList = imagePathList1;        
            imageXList = imageXList1;
			imageYList = imageYList1;
			imageWList = imageWList1;
			imageHList = imageHList1;
            
            return true;
        }
        ////////////////////////////////////
        private bool getStatus_2()
        {
            // Checks again that all eight fields are non-null, because buildSB_3 can be reached
            // with fields that setData_1 has not checked.
            if(imageAbsoultePathList == null)
            {
                return false;
            }
            if(imageIDList == null)
            {
                return false;
            }
            if(imageNameList == null)
            {
                return false;
            }
            if(imagePathList == null)
            {
                return false;
            }
			if(imageXList == null)
            {
                return false;
            }
			if(imageYList == null)
            {
                return false;
            }
			if(imageWList == null)
            {
                return false;
            }
			if(imageHList == null)
            {
                return false;
            }
		
			// Every list must have the same getN() as the absolute-path list, since one record
			// takes one item from each list; for example, 10 paths and 9 IDs fails.
			int n1,n2;
			n1 = imageAbsoultePathList.getN();
			n2 = imageIDList.getN();
			if(n1!=n2)
			{
				return false;
			}
			n2 = imageNameList.getN();
			if(n1!=n2)
			{
                return false;
			}
			n2 = imagePathList.getN();
			if(n1!=n2)
			{
                return false;
			}
			n2 = imageXList.getN();
			if(n1!=n2)
			{
                return false;
			}
			n2 = imageYList.getN();
			if(n1!=n2)
			{
                return false;
			}
			n2 = imageWList.getN();
			if(n1!=n2)
			{
                return false;
			}
			n2 = imageHList.getN();
			if(n1!=n2)
			{
                return false;
			}
            return true;
        }
        ///////////////////////////////////////////////////
        private bool buildSB_3()
        {
            // A new builder on each call keeps text from an earlier or failed build out of this
            // one.
            sb = new StringBuilder();
            
            bool status = getStatus_2();
            if(status == false)
            {
                return false;
            }

            // Layout is the record count on the first line, then eight CRLF-terminated lines per
            // record in path, ID, name, path, X, Y, W, H order, so n = 2 gives 1 + 16 = 17 lines.
            int nTmp = imageAbsoultePathList.getN();

            sb.Append(nTmp);
            sb.Append("\r\n");
            // The first record comes from getFirst and the rest from getNext, so all eight list
            // cursors advance together; that is why the loop starts at 1.
            sb.Append(imageAbsoultePathList.getFirst());
            sb.Append("\r\n");
            sb.Append(imageIDList.getFirst());
            sb.Append("\r\n");
            sb.Append(imageNameList.getFirst());
            sb.Append("\r\n");
            sb.Append(imagePathList.getFirst());
			sb.Append("\r\n");
			sb.Append(imageXList.getFirst());
			sb.Append("\r\n");
			sb.Append(imageYList.getFirst());
			sb.Append("\r\n");
			sb.Append(imageWList.getFirst());
			sb.Append("\r\n");
			sb.Append(imageHList.getFirst());
			sb.Append("\r\n");
            for(int i=1; i<nTmp; ++i)
            {
                sb.Append(imageAbsoultePathList.getNext());
                sb.Append("\r\n");
                sb.Append(imageIDList.getNext());
                sb.Append("\r\n");
                sb.Append(imageNameList.getNext());
                sb.Append("\r\n");
                sb.Append(imagePathList.getNext());
				sb.Append("\r\n");
				sb.Append(imageXList.getNext());
				sb.Append("\r\n");
				sb.Append(imageYList.getNext());
				sb.Append("\r\n");
				sb.Append(imageWList.getNext());
				sb.Append("\r\n");
				sb.Append(imageHList.getNext());
				sb.Append("\r\n");
            }
            
            return true;
        }
        //////////////////////////////////////////////////////////
        private bool saveFile_4()
        {
            // Depends on fileName from setData_1 and sb from buildSB_3 of the same save call.
            bool status = hp.saveFile(fileName,sb.ToString());
            if(!status)
            {
                return false;
            }
            return true;
        }
        private bool save0()
        {
			// A file holding just "0" reads back as a count of zero, which check_step1 rejects, so
			// loading this number fails afterwards.
			bool status = hp.saveFile(fileName,"0");
            if(!status)
            {
                return false;
            }
            return true;
        }
        /////////////////////
        public bool save
			(Peldador.TransApplet80.ImageList80.ImageList80 imageAbsoultePathList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageIDList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageNameList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imagePathList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageXList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageYList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageWList1,
			Peldador.TransApplet80.ImageList80.ImageList80 imageHList1,
			int fName)
        {
            // A failure at any step writes "0" to the file and returns false, so a failed save
            // leaves no older records in that file.
            bool status = setData_1
				(imageAbsoultePathList1,
				imageIDList1,
				imageNameList1,
				imagePathList1,
				imageXList1,
				imageYList1,
				imageWList1,
				imageHList1,
				fName);
            if(status == false)
            {
                save0();
                return false;
            }
            
            status = getStatus_2();
            if(status == false)
            {
                save0();
                return false;
            }
        
            status = buildSB_3();
            if(!status)
            {
                save0();
                return false;
            }
        
            status = saveFile_4();
            if(!status)
            {
                save0();
                return false;
            }
            return true;
        }  
		///////////////////////////////////////////
		private bool check_step1(int fName)
		{
			// Uses the same below-100 / example-folder naming rule as setData_1 and sets fileName
			// for loadData_step2.
			if(fName<100)
			{
				fileName = fileNameBase + fName + ".txt";
			}
			else
			{
				fileName = fileNameBase100 + fName + ".txt";
			}
            if(!File.Exists(fileName))
            {
				hp.setText("File, " + fileName + ", does not exist!\n");
                return false;
            }


			// The first pass reads only the count line; an empty file or a non-integer first line
			// throws here, is shown in the text box, and returns false.
			StreamReader sr = null;
            int n = 0;
            try
            {
                sr = new StreamReader(fileName);
                n = Int32.Parse(sr.ReadLine());
                sr.Close();
            }
            catch(Exception e)
            {
                if(sr != null)
                {
                    sr.Close();
                }
				hp.setText(e.ToString()+"\n");
                return false;
            }
            // A count of 0, as save0 writes, fails without a message. A negative count skips the
            // line check below, but new string[n] then throws in loadData_step2, which catches it
            // and returns false.
            if(n==0)
            {
                return false;
            }
            try
            {
                sr = new StreamReader(fileName);
                n = Int32.Parse(sr.ReadLine());
                // Skips n*8 lines to confirm the file holds n complete records of eight lines
                // each; a short file makes ReadLine return null before the end and fails the load.
                for(int i=0; i<n*8; ++i)
                {
                    if(sr.ReadLine() == null)
                    {
                        sr.Close();
                        hp.setText("Not enough data\n");
                        return false;
                    }
                }
                sr.Close();
            }
            catch(Exception e)
            {
				hp.setText("Not enough data\n"+e.ToString()+"\n");
                return false;
            }

            return true;
		}
		///////////////////////////////////////////
        private bool isBlank(string s)
        {
            // Null counts as blank, and so does an empty string, since 0 blanks equals length 0.
            // Only space, tab and '\n' are counted, so " \t" is blank but "\r" is not.
            if(s == null)
            {
                return true;
            }
            int cBlank = 0;
            char[] c = s.ToCharArray();
            for(int i=0; i<s.Length; ++i)
            {
                if(c[i] == ' ' || c[i] == '\t' || c[i] == '\n' )
                {
                    cBlank++;
                }
            }
            if(cBlank == s.Length)
            {
                return true;
            }
            return false;
        }
		///////////////////////////////////////////
        internal string relToAbs(string sTmp)
        {
            // With softwareDir1 = C:\App: "C:\img\a.jpg" is returned as is, ".\img\a.jpg" and
            // "\img\a.jpg" both become C:\App\img\a.jpg, and "img\a.jpg" also becomes
            // C:\App\img\a.jpg.
            if(isBlank(sTmp))
            {
                return sTmp;
            }
            // Strings of one or two characters are returned unchanged because the checks below
            // read three characters.
            if(sTmp.Length<3)
            {
                return sTmp;
            }
            char[] c = sTmp.ToCharArray();
            char f = c[0];
            char s = c[1];
            char t = c[2];
            // Any letter or symbol followed by ":\" counts as an absolute drive path; only the
            // second and third characters are checked.
            if(s == ':' && t == '\\')
            {
                return sTmp;
            }

            string dirTmp = softwareDir1;

            if(f == '.' && s=='\\')
            {
                return (dirTmp+@"\"+sTmp.Substring(2));
            }
            if(f == '\\')
            {
                return (dirTmp+@"\"+sTmp.Substring(1));
            }
            
            return (dirTmp+@"\"+sTmp);
        }
		//////////////////////
		private bool loadData_step2(int fName)
		{
			// Reads from fileName as set by check_step1, which has already checked that the file
			// holds n full records.
			StreamReader sr;
			int n = 0;
			try
			{
				sr = new StreamReader(fileName);
				n = Int32.Parse(sr.ReadLine());

				imageAbsoultePath = new string[n];
				ImageID = new string[n];
				ImageName = new string[n];
				ImagePath = new string[n];
				ImageX = new string[n];
                ImageY = new string[n];
				ImageW = new string[n];
				ImageH = new string[n];

				for(int i=0; i<n; ++i)
				{
					// Only the absolute-path line is resolved against the startup directory; the
					// other seven lines are stored as read.
					imageAbsoultePath[i] = relToAbs(sr.ReadLine());
					ImageID[i] = sr.ReadLine();
					ImageName[i] = sr.ReadLine();
					ImagePath[i] = sr.ReadLine();
					ImageX[i] = sr.ReadLine();
					ImageY[i] = sr.ReadLine();
					ImageW[i] = sr.ReadLine();
					ImageH[i] = sr.ReadLine();
				}
				sr.Close();
			}
			catch(Exception e)
			{
				// Any read or parse error is shown in the text box and the load stops. Arrays
				// already allocated stay in the fields, partly filled.
				hp.setText(e.ToString()+"\n");
				{
					return false;
				}
			}
			return true;
		}
		/////////////////////////
		private bool setLists_step3()
		{
			try
			{
				// Arrays go into whatever list objects the fields hold now; after an earlier save
				// these are the caller's lists, so that caller sees the loaded data.
				imageAbsoultePathList.setList(imageAbsoultePath);
				imageIDList.setList(ImageID);
				imageNameList.setList(ImageName);
				imagePathList.setList(ImagePath);
				imageXList.setList(ImageX);
				imageYList.setList(ImageY);
				imageWList.setList(ImageW);
				imageHList.setList(ImageH);
				System.GC.Collect();
			}
			catch(Exception e)
			{
				hp.setText(e.ToString()+"\n");
				{
					return false;
				}
			}
			return true;
		}
		//////////////////////
		public bool load(int i)
		{
		
			// check_step1 must run first because it sets fileName for the two later steps.
			bool status = check_step1(i);
			if(status == false)
			{
				return false;
			}

			status = loadData_step2(i);
			if(status == false)
			{
				return false;
			}

			status = setLists_step3();
			if(status == false)
			{
				return false;
			}
			
			return true;
		}
		//////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImageAbsoultePathList()
		{
			// Returns the live list rather than a copy, so callers see later loads and saves.
			return imageAbsoultePathList;
		}
        //////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImageIDList()
		{
			return imageIDList;
		}
        //////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImageNameList()
		{
			return imageNameList;
		}
        //////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImagePathList()
		{
			return imagePathList;
		}
        //////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImageXList()
		{
			return imageXList;
		}
        //////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImageYList()
		{
			return imageYList;
		}
        //////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImageWList()
		{
			return imageWList;
		}
        //////////////////////////
		public Peldador.TransApplet80.ImageList80.ImageList80 getImageHList()
		{
			return imageHList;
		}
        //////////////////////////
		private int checkFor1ToN_output_step1(int fName)
		{

			return 0;
		}
	}
}
