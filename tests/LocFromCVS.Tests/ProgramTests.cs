/*
 * Tests the converter end to end by starting its built assembly with dotnet in a temporary folder,
 * giving it CSV sheets, then checking both its console text and the JSON files it leaves under
 * language/english and language/russian. The constructor builds the folder tree, Dispose removes
 * it, and each test writes a sheet, calls Run, then reads results back. xUnit makes a new instance
 * for each test, so every test gets its own folder.
 */
using System;
using System.Linq;
using Xunit;

namespace LocFromCVS.Tests
{
    /// <summary>
    /// Runs the built program as its users do, as a child process in a fresh working folder that
    /// holds language/english/ and language/russian/.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// Two header rows precede the data; the first test shows neither row becomes a token or an
        /// output file.
        /// </summary>
        const string Header = "file,sid,russian,english,values\nSource file,Id,Russian,English,Values\n";

        /// <summary>
        /// A random name under the temp path keeps each instance's working folder apart from the
        /// others.
        /// </summary>
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

        public ProgramTests()
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "language", "english"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "language", "russian"));
        }

        public void Dispose()
        {
            // Recursive delete also removes every JSON file the program wrote.
            System.IO.Directory.Delete(folder, true);
        }

        string Run(params string[] _args)
        {
            var info = new System.Diagnostics.ProcessStartInfo("dotnet");
            info.WorkingDirectory = folder;
            info.RedirectStandardOutput = true;
            // The assembly sits next to the test binaries; ArgumentList passes each argument as
            // one item, so file names with spaces stay whole.
            info.ArgumentList.Add(System.IO.Path.Combine(AppContext.BaseDirectory, "LocFromCVS.dll"));
            foreach (string arg in _args)
            {
                info.ArgumentList.Add(arg);
            }

            using (var process = System.Diagnostics.Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe buffer
                // cannot block the child while the test waits.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        void WriteFile(string _name, string _text)
        {
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, _name), _text);
        }

        string ReadOutput(string _lang, string _file)
        {
            return System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "language", _lang, _file + ".json"));
        }

        [Fact]
        public void ConvertsNamedSheetIntoOneFilePerSourceFileAndLanguage()
        {
            WriteFile("sheet.csv", Header
                + "menu,new_game,Новая игра,New game,\n"
                + "hud,gold,Золото,\"Gold, coins\",\"a, b\"\n"
                + "menu,exit,Выход,Exit,quit\n");
            // Junk in an existing output file checks that the exact expected JSON replaces it
            // rather than being appended to.
            WriteFile("language/english/menu.json", new string('x', 500));

            string output = Run("sheet.csv");

            Assert.Contains("parse sheet.csv", output);
            Assert.Contains("export complite", output);
            string[] english = System.IO.Directory.GetFiles(System.IO.Path.Combine(folder, "language", "english"));
            // GetFiles gives no fixed order, so names are sorted; only hud and menu appear, one
            // file per source-file column value.
            Assert.Equal(new[] { "hud.json", "menu.json" }, english.Select(System.IO.Path.GetFileName).OrderBy(name => name));
            // Rows are grouped by source file in sheet order; an empty values cell omits the
            // values key, and "a, b" splits into two entries.
            Assert.Equal("{\n  \"tokens\": [\n"
                + "  { \"sid\":\"new_game\", \"text\": \"New game\" },\n"
                + "  { \"sid\":\"exit\", \"text\": \"Exit\", \"values\": [ \"quit\"] }\n] }",
                ReadOutput("english", "menu"));
            Assert.Equal("{\n  \"tokens\": [\n"
                + "  { \"sid\":\"new_game\", \"text\": \"Новая игра\" },\n"
                + "  { \"sid\":\"exit\", \"text\": \"Выход\", \"values\": [ \"quit\"] }\n] }",
                ReadOutput("russian", "menu"));
            Assert.Equal("{\n  \"tokens\": [\n"
                + "  { \"sid\":\"gold\", \"text\": \"Gold, coins\", \"values\": [ \"a\", \"b\"] }\n] }",
                ReadOutput("english", "hud"));
            Assert.Equal("{\n  \"tokens\": [\n"
                + "  { \"sid\":\"gold\", \"text\": \"Золото\", \"values\": [ \"a\", \"b\"] }\n] }",
                ReadOutput("russian", "hud"));
        }

        [Fact]
        public void ConvertsDefaultSheetWithoutArgument()
        {
            WriteFile("Language Kit - Loc.csv", Header + "menu,new_game,Новая игра,New game,\n");

            string output = Run();

            // With no argument the program falls back to this default sheet name.
            Assert.Contains("arg dont set, parse Language Kit - Loc.csv", output);
            Assert.Equal("{\n  \"tokens\": [\n  { \"sid\":\"new_game\", \"text\": \"New game\" }\n] }",
                ReadOutput("english", "menu"));
        }

        [Fact]
        public void EmptySheetReportsErrorAndWritesNoFile()
        {
            WriteFile("empty.csv", "");

            string output = Run("empty.csv");

            Assert.Contains("error read empty.csv", output);
            Assert.DoesNotContain("export complite", output);
            // The search covers both language subfolders, proving that no output file of any kind
            // was written.
            Assert.Empty(System.IO.Directory.GetFiles(System.IO.Path.Combine(folder, "language"), "*", System.IO.SearchOption.AllDirectories));
        }

        [Fact]
        public void CrlfSheetWithoutLastLineEndKeepsValuesAndEscapesText()
        {
            // CRLF line ends, a quoted cell spanning a line break, and a last row without a line
            // end.
            WriteFile("sheet.csv", Header.Replace("\n", "\r\n")
                + "menu,new_game,Новая игра,New game,\r\n"
                + "menu,path,Путь,\"Line 1\r\nC:\\Games\",\r\n"
                + "menu,gold,Золото,Gold,\"a, b\"\r\n"
                + "menu,exit,Выход,Exit,quit");

            Run("sheet.csv");

            // Expected JSON shows the quoted cell keeping only its carriage return, written as \r,
            // with the backslash doubled, and the unterminated last row still exported.
            Assert.Equal("{\n  \"tokens\": [\n"
                + "  { \"sid\":\"new_game\", \"text\": \"New game\" },\n"
                + "  { \"sid\":\"path\", \"text\": \"Line 1\\rC:\\\\Games\" },\n"
                + "  { \"sid\":\"gold\", \"text\": \"Gold\", \"values\": [ \"a\", \"b\"] },\n"
                + "  { \"sid\":\"exit\", \"text\": \"Exit\", \"values\": [ \"quit\"] }\n] }",
                ReadOutput("english", "menu"));
        }
    }
}
