using NovelSPECTViewControl;
using System;
using System.Windows;

namespace Example
{
    /// <summary>
    /// Shows the front view in a window. Start it from this folder: the control loads its
    /// pictures from ..\Skin\ relative to the working directory.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application application = new Application();
            NovelSPECTFrontViewControl frontView = new NovelSPECTFrontViewControl();
            Window window = new Window { Title = "SPECT front view", Width = 500, Height = 450, Content = frontView };
            frontView.SetVMode();
            frontView.MainframeRotate(30);
            application.Run(window);
        }
    }
}
