// TEMPORARY build check only - delete
using System.Threading.Tasks;
using System.Windows;
namespace ProcessViz.Desktop
{
    public partial class LaunchScreenVM
    {
        public void CheckForValidFile(string[] f) { }
        public string[] CheckForValidFilesAndLoad(string[] f) { return f; }
        public void ProcessDroppedFiles(string[] f) { }
        public Task ProcessFiles(string[] f, bool b) { return Task.CompletedTask; }
        public void ProcessZipFile(string f, bool b) { }
        public void AddInvalidFiles(string f) { }
        public void InitializeWorkspace() { }
        public void OpenProject(string f) { }
        public void ProcessFileFromOutLook(DragEventArgs e) { }
    }
}
