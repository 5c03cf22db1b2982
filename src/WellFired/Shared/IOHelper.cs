/*
 * Checks for a file by handing the path straight to System.IO.File.Exists.
 */
using System.IO;
using WellFired.Shared;
using FullInspector;
using UnityEngine;

namespace WellFired.Shared
{
    public class IOHelper : IIOHelper
    {
        public bool FileExists(string file)
        {
            return File.Exists(file);
        }
    }
}
