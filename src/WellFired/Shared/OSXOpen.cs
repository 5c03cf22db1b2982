/*
 * Runs open -n -R on the quoted path, which reveals the file in a Finder window rather than
 * opening it.
 */
namespace WellFired.Shared
{
    public class OSXOpen : IOpen
    {
        public void OpenFolderToDisplayFile(string filePath)
        {
            filePath = "\"" + filePath + "\"";
            RuntimeProcessRunner openRunner = new RuntimeProcessRunner("open", string.Format("-n -R {0}", filePath));
            openRunner.Execute();
        }
    }
}
