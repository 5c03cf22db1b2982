// Replacement for the WellFired shared library's interfaces, and a runner that starts a process.
using System.Diagnostics;
using UnityEngine;

namespace WellFired.Shared
{
    public interface IOpen
    {
        void OpenFolderToDisplayFile(string filePath);
    }

    public interface IIOHelper
    {
        bool FileExists(string file);
    }

    public interface IUnityEditorHelper
    {
        void AddUpdateListener(System.Action listener);
        void RemoveUpdateListener(System.Action listener);
        bool IsPrefab(GameObject testObject);
    }

    public class RuntimeProcessRunner
    {
        readonly string executable, arguments;

        public RuntimeProcessRunner(string executable, string arguments)
        {
            this.executable = executable;
            this.arguments = arguments;
        }

        /// <summary>Starts the process; a program that can't be started is logged.</summary>
        public void Execute()
        {
            try { Process.Start(new ProcessStartInfo(executable, arguments) { UseShellExecute = false }); }
            catch (System.Exception e) { UnityEngine.Debug.LogException(e); }
        }
    }
}
