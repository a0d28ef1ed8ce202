/*
 * Splits CSV text into fields one at a time. ReadFile loads the whole file into a character array.
 * Each Token call advances the shared position through it and stops after an unquoted comma or
 * newline. IsEOF tells when that position has passed the end. ReadFile must return true before
 * Token is called, since fileData stays null otherwise.
 */
using System.IO;

namespace LocFromCVS
{
    public class Parser
    {
        char[] fileData;
        int pos = 0;

        public bool ReadFile(string _fileName)
        {
            string fileText = System.IO.File.Exists(_fileName) ? System.IO.File.ReadAllText(_fileName) : "";
            if (fileText != "")
            {
                fileData = fileText.ToCharArray();
                return true;
            }
            return false;
        }

        public string Token()
        {
            if (pos >= fileData.Length)
            {
                return "";
            }

            string buffer = "";

            bool isString = false; 
            do
            {
                char ch = fileData[pos++];

                switch (ch)
                {
                    case '\"':
                        // Quote marks toggle quoted mode and are never copied, so a doubled quote
                        // inside a field vanishes: "a""b" yields ab.
                        isString = !isString;
                        break;
                    case '\n':
                        // A quoted newline is dropped, so multi-line text is joined; a carriage
                        // return falls to the default case and stays in the field.
                        if (!isString)
                        {
                            return buffer;
                        }
                        else
                        {
                            // value with endl 
                        }
                        break;
                    case ',':
                        if (!isString)
                        {
                            return buffer;
                        }
                        else
                        {
                            // text with , 
                            buffer += ch;
                        }
                        break;
                    default:
                        buffer += ch;
                        break;
                }

            } while (pos < fileData.Length);
            // Reaching the end without a delimiter returns the last field, so the last row needs no
            // trailing newline.
            return buffer;
        }

        public bool IsEOF() { return (fileData == null) || (pos >= fileData.Length); }
    }
}
