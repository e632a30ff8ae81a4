using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Tools.ByteArray
{
    public class ToolByteArray
    {
        private enum SIZE
        {
            LIMIT = 100
        }

        /// <summary>
        /// Looks for a pattern in a byte buffer and collects each zero-terminated text
        /// starting with it, limited to 100 characters
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="ByteBuffer"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static bool CatchPattern(string pattern,byte[] ByteBuffer,ref List<string>ls)
        {
            // ls holds only this call's matches.
            ls.Clear();
            long l;
            long m;
            int k;
            byte[] bpattern=Encoding.UTF8.GetBytes(pattern);
            // The bound keeps the pattern inside the buffer; an empty pattern throws. Overlapping
            // hits each add an entry: "AA" in "AAA" gives "AAA" and "AA".
            for(l=0;l<=ByteBuffer.Length-bpattern.Length ;l++)
            {
                if(ByteBuffer[l]==bpattern[0])
                {
                    m = 1;
                    // A zero byte ends the match, so a pattern with a zero byte after its first
                    // byte never matches.
                    while (m < bpattern.Length && ByteBuffer[l+m] == bpattern[m] && ByteBuffer[l + m]!=0)
                    {
                        m++;
                    }
                    if (m == (long)bpattern.Length)
                    {
                        string s="";
                        // Bytes are decoded one at a time as ASCII, so bytes above 127 come out as
                        // '?'.
                        for(k=0;l + k < ByteBuffer.Length && ByteBuffer[l+k]!=0 && k<(int)SIZE.LIMIT ;k++)
                        {
                            s=s+(Encoding.ASCII.GetString(new byte[] { ByteBuffer[l + k] }));
                        }
                        ls.Add(s);
                    }
                }
            }
            return ls.Count() != 0;
        }
        /// <summary>
        /// Look for a pattern in a file. The function return false if the file cannot be opened
        /// </summary>
        /// <param name="pattern"></param>
        /// <param name="fs"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        public static bool CatchPatternInFile(string pattern,string fs, ref List<string> ls)
        {
            // A read failure returns false without clearing ls, so earlier results stay in it.
            try
            {
                byte[] ByteBuffer = File.ReadAllBytes(fs);
                return CatchPattern(pattern, ByteBuffer,ref ls);
            }
            catch(Exception e)
            {
                return false;
            }
        }

    }
}
