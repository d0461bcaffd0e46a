using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace MeldaLin.ViewModel
{
    /// <summary>
    /// Viewmodel of the window shown while files are shared: the progress of each file.
    /// </summary>
    public class BlockerViewModel
    {
        /// <summary>
        /// Creates the viewmodel for the given files.
        /// </summary>
        /// <param name="files">paths of the files</param>
        public BlockerViewModel(IEnumerable<string> files)
        {
            Files = new ObservableCollection<FileProgress>(files.Select(file => new FileProgress(file)));
        }

        /// <summary>
        /// Progress of each file
        /// </summary>
        public ObservableCollection<FileProgress> Files { get; }

        /// <summary>
        /// Sets how many bytes of the file have been sent.
        /// </summary>
        public void SetProgress(string file, long bytes)
        {
            Files.First(progress => progress.Path == file).TransferredBytes = bytes;
        }

        /// <summary>
        /// Marks the file as done.
        /// </summary>
        public void MarkAsCompleted(string file)
        {
            FileProgress progress = Files.First(item => item.Path == file);
            progress.TransferredBytes = progress.Size;
            progress.IsCompleted = true;
        }
    }

    /// <summary>
    /// Progress of one file
    /// </summary>
    public class FileProgress : INotifyPropertyChanged
    {
        private long _transferredBytes;
        private bool _isCompleted;

        public FileProgress(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
            Size = new FileInfo(path).Length;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Path { get; }

        public string Name { get; }

        public long Size { get; }

        public long TransferredBytes
        {
            get { return _transferredBytes; }
            set
            {
                _transferredBytes = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TransferredBytes)));
            }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            set
            {
                _isCompleted = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCompleted)));
            }
        }
    }
}
