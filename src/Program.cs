/*
 * Converts a CSV whose rows hold output file name, sid, Russian text, English text and commands
 * into two sets of JSON files, one per language, under the language folder.
 */
using System;

namespace LocFromCVS
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Importer cvs loc file to Iratus DB");
            string exportfolder = "language";
            string inputFile = "Language Kit - Loc.csv";
            if ((args != null) && (args.Length > 0))
            {
                inputFile = args[0];
                Console.WriteLine("parse " + inputFile);
            }
            else
            {
                Console.WriteLine("arg dont set, parse " + inputFile);
            }

            Parser parser = new Parser();
            if (!parser.ReadFile(inputFile))
            {
                Console.WriteLine("error read " + inputFile);
                return;
            }

            Lang langEnglish    = new Lang();
            Lang langRussian    = new Lang();
            // Counts down once per row: the first two rows leave it at 1 and 0 and are skipped,
            // and the third reaches -1 and is pushed.
            int headerSkip      = 2;
            while (!parser.IsEOF())
            {
                // Exactly five fields are read per row, so a row with another column count shifts
                // the columns of every later row.
                string lang_file    = parser.Token();   
                string lang_sid     = parser.Token();
                string lang_rus     = parser.Token();
                string lang_eng     = parser.Token();
                string lang_cmds    = parser.Token();
                --headerSkip;
                if (headerSkip < 0)
                {
                    langEnglish.Push(lang_file, lang_sid, lang_eng, lang_cmds);
                    langRussian.Push(lang_file, lang_sid, lang_rus, lang_cmds);
                }
            }

            // SaveTo concatenates folder and key, so the trailing slash is needed: the key menu
            // gives language/english/menu.json.
            langEnglish.SaveTo(exportfolder + "/english/");
            langRussian.SaveTo(exportfolder + "/russian/");

            Console.WriteLine("export complite");
        }
    }
}
