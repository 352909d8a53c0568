using System;
using System.Windows.Forms;

// Stand-in for Ookii.Dialogs' VistaFolderBrowserDialog (no registry serves Ookii.Dialogs), with
// the members the settings panels call, on the framework's FolderBrowserDialog.
namespace Ookii.Dialogs
{
    public class VistaFolderBrowserDialog : IDisposable
    {
        private readonly FolderBrowserDialog _dialog = new FolderBrowserDialog();

        public string InitialDirectory { get => _dialog.SelectedPath; set => _dialog.SelectedPath = value; }
        public string SelectedPath => _dialog.SelectedPath;
        public DialogResult ShowDialog() => _dialog.ShowDialog();
        public void Dispose() => _dialog.Dispose();
    }
}
