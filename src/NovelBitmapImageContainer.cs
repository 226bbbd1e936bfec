using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NovelBitmapObject
{
    /// <summary>
    /// Holds one picture and the view state it is drawn with: its factor (view pixels per picture
    /// pixel), the view point of its unrotated top-left corner, and its rotation about its own
    /// centre in degrees, counter-clockwise on screen.
    /// </summary>
    public class NovelBitmapImageContainer
    {
        double _factor = 1.0;
        Point _offset = new Point(0, 0);
        double _angle = 0.0;

        public BitmapSource Bitmap { get; private set; }

        /// <summary>
        /// Reads the whole file into memory. A missing or unreadable file leaves the container
        /// empty and returns false.
        /// </summary>
        public bool OpenBitmapFile(string filePath)
        {
            Bitmap = null;
            try
            {
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(filePath)))
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                    bitmap.Freeze();
                    Bitmap = bitmap;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void GetImageSize(ref int width, ref int height)
        {
            width = Bitmap == null ? 0 : Bitmap.PixelWidth;
            height = Bitmap == null ? 0 : Bitmap.PixelHeight;
        }

        public double GetFactor()
        {
            return _factor;
        }

        /// <summary>
        /// Sets the factor; the offset is kept.
        /// </summary>
        public void SetFactor(double factor)
        {
            _factor = factor;
        }

        public void SetOffset(double x, double y)
        {
            _offset = new Point(x, y);
        }

        public void Rotate(double degrees)
        {
            _angle += degrees;
        }

        /// <summary>
        /// Fits the whole picture in the view, aspect kept, centred and not rotated. An empty
        /// container is left as it is.
        /// </summary>
        public void FitView(double viewWidth, double viewHeight)
        {
            if (Bitmap == null)
                return;
            _factor = Math.Min(viewWidth / Bitmap.PixelWidth, viewHeight / Bitmap.PixelHeight);
            _offset = new Point((viewWidth - Bitmap.PixelWidth * _factor) / 2.0, (viewHeight - Bitmap.PixelHeight * _factor) / 2.0);
            _angle = 0.0;
        }

        /// <summary>
        /// The transform from picture pixels to view points: scaled, moved to the offset, then
        /// turned about the picture's centre.
        /// </summary>
        public Matrix GetViewMatrix()
        {
            int imageWidth = 0;
            int imageHeight = 0;
            GetImageSize(ref imageWidth, ref imageHeight);
            Matrix matrix = new Matrix();
            matrix.Scale(_factor, _factor);
            matrix.Translate(_offset.X, _offset.Y);
            // Matrix.RotateAt turns clockwise on screen, where Y grows downward.
            matrix.RotateAt(-_angle, _offset.X + imageWidth * _factor / 2.0, _offset.Y + imageHeight * _factor / 2.0);
            return matrix;
        }

        /// <summary>
        /// Turns a point in picture pixels into its point in the view.
        /// </summary>
        public void OPtoVP(ref Point pt)
        {
            pt = GetViewMatrix().Transform(pt);
        }
    }
}
