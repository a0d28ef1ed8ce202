/*
 * Collects localization rows grouped by target file name and writes each group as a JSON document
 * with a "tokens" array. Push appends one token object as text to its file's buffer, which is
 * created on first use. SaveTo wraps and writes every buffer, so it must follow all Push calls.
 */
using System;
using System.Collections.Generic;

namespace LocFromCVS
{
    public class Lang
    {
        public void Push(string _file, string _sid, string _value, string _commands)
        {
            LangFile langFile;

            if (!dictFiles.TryGetValue(_file, out langFile))
            {
                langFile = new LangFile();
                dictFiles[_file] = langFile;
            }

            // A comma separates entries, so none goes before the first entry of a file.
            if (langFile.data != "")
            {
                langFile.data += ",";
            }

            langFile.data += "\n";
            // Text, sid and each value are JSON-escaped, so a backslash or a carriage return stays
            // valid JSON.
            langFile.data += "  { \"sid\":\"" + Escape(_sid) + "\", \"text\": \"" + Escape(_value) + "\"";
            // A lone "\r" is the empty last column of a CRLF row, because the parser keeps
            // carriage returns; it is treated as no commands.
            if ((_commands != "") && (_commands != "\r"))
            {
                langFile.data += ", \"values\": [ ";
                // Trim drops spaces and a trailing "\r", so for example "a, b\r" becomes the array
                // ["a", "b"].
                string[] commandsLine = _commands.Split(',');

                bool isFirst = true;
                foreach (string command in commandsLine)
                {
                    if (!isFirst)
                    {
                        langFile.data += ", ";
                    }
                    isFirst = false;

                    string token = command.Trim();
                    langFile.data += "\"" + Escape(token) + "\"";
                }

                langFile.data += "]";
            }
            langFile.data += " }";
        }

        public void SaveTo(string _folder)
        {
            foreach (var entry in dictFiles)
            {
                // The folder is joined by plain concatenation, so it must end with a separator.
                string savepath = _folder + entry.Key + ".json";
                // OpenWrite does not truncate, so without this delete an older, longer file would
                // keep its tail bytes.
                if (System.IO.File.Exists(savepath))
                    System.IO.File.Delete(savepath);

                using System.IO.StreamWriter file = new System.IO.StreamWriter(System.IO.File.OpenWrite(savepath));

                file.Write("{\n");
                file.Write("  \"tokens\": [");
                file.Write(entry.Value.data);
                file.Write("\n] }");
                file.Flush();
            }
        }

        static string Escape(string _text)
        {
            return System.Text.Json.JsonEncodedText.Encode(_text, System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString();
        }

        Dictionary<string, LangFile> dictFiles = new Dictionary<string, LangFile>();
    };
}
