/*
 * A cursor over a string array. getFirst resets to entry 0, getNext moves on one, and both return
 * null past the end or when no list is set. setList does not reset the cursor, so reading has to
 * begin with getFirst. On a fresh object, getNext alone starts at entry 1.
 */
namespace Peldador.TransApplet80.ImageList80
{
    /// <summary>
    /// A list of strings read in order through getFirst and getNext.
    /// </summary>
    public class ImageList80
    {
        internal string[] list = null;
        internal int current = 0;

        public void setList(string[] list1)
        {
            list = list1;
        }

        public bool getStatus()
        {
            return list != null;
        }

        public int getN()
        {
            if (list == null)
            {
                return 0;
            }
            return list.Length;
        }

        public string getFirst()
        {
            current = 0;
            return getCurrent();
        }

        public string getNext()
        {
            current++;
            return getCurrent();
        }

        private string getCurrent()
        {
            if (current >= getN())
            {
                return null;
            }
            return list[current];
        }
    }
}
