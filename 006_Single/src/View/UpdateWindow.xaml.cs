/*
 * Update window that binds to itself: SetRelease fills the version and size text from a Velopack
 * asset, and Progress sets a numeric value; each change raises PropertyChanged so the XAML
 * refreshes.
 */
using MahApps.Metro.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Velopack;

namespace Single.View
{
    /// <summary>
    /// Lógica interna para UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window, INotifyPropertyChanged
    {
        public UpdateWindow()
        {
            InitializeComponent();
            // Sized to a tenth of the screen height and a quarter of its width, e.g. 108 by 480 on
            // 1920×1080.
            var height = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth;
            Height = height * 0.1;
            Width = width * 0.25;
            // Bindings in the XAML resolve against this window's own properties.
            DataContext = this;

        }

        private double value;
        public double Value
        {
            get => value;
            set
            {
                this.value = value;
                RaisePropertyChanged();
            }
        }

        private string version;
        public string Version
        {
            get => version;
            set
            {
                version = value;
                RaisePropertyChanged();
            }
        }

        private string fileSize;
        public string FileSize
        {
            get => fileSize;
            set
            {
                fileSize = value;
                RaisePropertyChanged();
            }
        }

        public void Progress(int value)
        {
            Value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter notifies without
        /// naming itself.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public void SetRelease(VelopackAsset targetFullRelease)
        {
            Version = targetFullRelease.Version.ToString();
            // Bytes are divided by one million with one decimal place, e.g. 25,400,000 gives 25.4
            // MB in the current culture's number format.
            FileSize = $"{targetFullRelease.Size / 1000000.0:F1} MB";
        }
    }
}
