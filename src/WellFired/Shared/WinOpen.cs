/*
 * Runs explorer.exe with /select and the quoted path, which opens the containing folder with the
 * file selected.
 */
namespace WellFired.Shared
{
    public class WinOpen : IOpen
    {
        public void OpenFolderToDisplayFile(string filePath)
        {
            filePath = "\"" + filePath + "\"";
            RuntimeProcessRunner openRunner = new RuntimeProcessRunner("explorer.exe", string.Format("/select,{0}", filePath));
            openRunner.Execute();
        }
    }
}
