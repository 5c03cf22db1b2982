/*
 * Runs nautilus on the path, wrapped in double quotes so that a path containing spaces stays one
 * argument.
 */
namespace WellFired.Shared
{
    public class LinuxOpen : IOpen
    {
        public void OpenFolderToDisplayFile(string filePath)
        {
            filePath = "\"" + filePath + "\"";
            RuntimeProcessRunner openRunner = new RuntimeProcessRunner("nautilus", string.Format("{0}", filePath));
            openRunner.Execute();
        }
    }
}
