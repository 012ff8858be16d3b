// Stand-in for the file-dialog package: the dialog prints its title and reads one line from
// standard input. A path is the chosen file; an empty line or the end of input is a cancel.
using System;
using System.Collections;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public class Filter
        {
            public string name;
            public string[] extensions;

            public Filter(string name, params string[] extensions)
            {
                this.name = name;
                this.extensions = extensions;
            }
        }

        public enum PickMode { Files = 0, Folders = 1, FilesAndFolders = 2 }

        public static bool Success;
        public static string[] Result;
        static string defaultFilter;

        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters) { }

        public static void SetDefaultFilter(string extension)
        {
            defaultFilter = extension;
        }

        public static IEnumerator WaitForSaveDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Save", string saveButtonText = "Save")
        {
            Console.WriteLine(title + " (" + defaultFilter + "): type a path, or an empty line to cancel");
            string line = Console.In.ReadLine();
            Success = !string.IsNullOrEmpty(line);
            Result = Success ? new string[] { line } : null;
            yield break;
        }
    }
}
