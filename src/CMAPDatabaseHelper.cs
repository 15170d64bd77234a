/*
 * Reads the C-MAP database version from the first "*._ID" file found anywhere under the directory
 * named by the CMAPIDFilePath app setting. It returns an empty string if the directory is missing,
 * no such file exists, or no line contains "IssueNumber=".
 */
namespace Torrimex.Obdatra.CMapHelper
{
    using System.Configuration;
    using System.IO;

    /// <summary>
    /// CMAP Database Helper
    /// </summary>
    public class CMAPDatabaseHelper
    {
        /// <summary>
        /// Get CMAP database version
        /// </summary>
        /// <returns>CMAP database version</returns>
        public static string GetDataBaseVersion()
        {
            string version = string.Empty;
            string IDFilePath = ConfigurationManager.AppSettings["CMAPIDFilePath"];
            DirectoryInfo directory = new DirectoryInfo(IDFilePath);
            if (directory.Exists)
            {
                // The search includes subdirectories, and only files[0] is read when several files
                // match.
                FileInfo[] files = directory.GetFiles("*._ID", SearchOption.AllDirectories);
                if (files != null && files.Length > 0)
                {
                    StreamReader sr = files[0].OpenText();
                    string s = "";
                    while ((s = sr.ReadLine()) != null)
                    {
                        if (s.Contains("IssueNumber="))
                        {
                            // 12 is the length of "IssueNumber=", so the line "IssueNumber=123"
                            // yields "123".
                            version = s.Substring(12);
                            break;
                        }
                    }
                    sr.Close();
                }
            }
            return version;
        }
    }
}
