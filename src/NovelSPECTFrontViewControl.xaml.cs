/*
 * Draws a front view of a gantry from three stacked image layers: a mainframe picture and two
 * detector pictures, each shown by its own factory-made controller and window in the same grid.
 * Every positioning call ends in SetDetectorPosition. It stores the seven parameters in
 * _DetectorPositionInfo and turns them into a point in mainframe image coordinates for each
 * detector. It then refits, scales, centres and rotates that detector's picture. The relative move
 * and rotate methods add a delta to the stored values, and a grid resize replays them, so the
 * stored struct keeps the layers in step.
 */
using NovelBitmapObject;
using NovelGeneralFactoryNS;
using NovelImageInterface;
using NovelImageControllerNS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;

#pragma warning disable IDE0090 // 'new(...)'
#pragma warning disable IDE1006

namespace NovelSPECTViewControl
{
    /// <summary>
    /// NovelSPECTFrontViewControl.xaml 的互動邏輯
    /// </summary>
    public partial class NovelSPECTFrontViewControl : UserControl
    {
        /// <summary>
        /// Each layer has a controller that takes the scale, offset and rotation, a window that
        /// shows it, and a container holding the loaded PNG. The mainframe layer is also the
        /// coordinate frame the detectors are placed in.
        /// </summary>
        NovelImageInterface.INovelGeneralDrawingController _mainframeDrawingController = null;
        NovelImageInterface.INovelGeneralDrawingWnd _mainframeDrawingWnd = null;
        NovelBitmapImageContainer _mainframeImageContainer = null;
        NovelImageInterface.INovelGeneralDrawingController _detector1DrawingController = null;
        NovelImageInterface.INovelGeneralDrawingWnd _detector1DrawingWnd = null;
        NovelBitmapImageContainer _detector1ImageContainer = null;
        NovelImageInterface.INovelGeneralDrawingController _detector2DrawingController = null;
        NovelImageInterface.INovelGeneralDrawingWnd _detector2DrawingWnd = null;
        NovelBitmapImageContainer _detector2ImageContainer = null;

        /// <summary>
        /// Last values passed to SetDetectorPosition. As a struct it starts as all zeros, so a
        /// resize before any preset is applied places the detectors with every parameter at zero.
        /// </summary>
        DetectorPositionInfo _DetectorPositionInfo;

        /// <summary>
        /// Divisor that turns the X and Y position values into mainframe image pixels, e.g. 250 /
        /// 5.625 ≈ 44.44.
        /// </summary>
        double _PixelSize = 5.625;
        /// <summary>
        /// Pivot in mainframe image coordinates that both detectors are swung around by R; points
        /// built from it reach the screen only through the mainframe's OPtoVP.
        /// </summary>
        Point _MainframeCenter = new Point(122.5, 104.0);
        /// <summary>
        /// Pixel distance added to every radial value, so a Y of zero still keeps a detector 30
        /// pixels from the pivot.
        /// </summary>
        double _Y0pic = 30;

        public NovelSPECTFrontViewControl()
        {
            InitializeComponent();

            // Layers are added to ImageGrid in the order mainframe, detector 1, detector 2. With
            // equal Z-index WPF draws later children on top, so the detectors paint over the
            // gantry.
            _mainframeDrawingController = NovelGeneralFactory.Instance().CreateObject("NovelImageController") as NovelImageInterface.INovelGeneralDrawingController;
            _mainframeDrawingWnd = NovelGeneralFactory.Instance().CreateObject("NovelImageWindow") as NovelImageInterface.INovelGeneralDrawingWnd;
            UserControl drawingWnd = _mainframeDrawingWnd as UserControl;
            ImageGrid.Children.Add(drawingWnd);
            _mainframeDrawingWnd.SetDrawingController(_mainframeDrawingController, true);
            _mainframeImageContainer = new NovelBitmapImageContainer();
            // The path is built from the process working directory, not the executable folder, so
            // the Skin folder has to sit one level above wherever the process was started.
            string mainFrameFilePath = Path.Combine(Directory.GetCurrentDirectory(), "..\\Skin\\SPECTMainframe.png");
            _mainframeImageContainer.OpenBitmapFile(mainFrameFilePath);
            // The casts below need the factory to return a NovelImageController. The transparent
            // background and disabled frame let the layers beneath show through.
            _mainframeDrawingController.SetDrawingObject(_mainframeImageContainer);
            (_mainframeDrawingController as NovelImageController).BackgroundColor = Colors.Transparent;
            (_mainframeDrawingController as NovelImageController).BrushBackground = false;
            (_mainframeDrawingController as NovelImageController).DrawFrame = false;
            _mainframeDrawingWnd.InvalidateDrawingWnd();

            _detector1DrawingController = NovelGeneralFactory.Instance().CreateObject("NovelImageController") as NovelImageInterface.INovelGeneralDrawingController;
            _detector1DrawingWnd = NovelGeneralFactory.Instance().CreateObject("NovelImageWindow") as NovelImageInterface.INovelGeneralDrawingWnd;
            UserControl detectorWnd = _detector1DrawingWnd as UserControl;
            ImageGrid.Children.Add(detectorWnd);
            // Detector windows also get transparent brushes and no border, since each covers the
            // whole grid above the mainframe.
            detectorWnd.Background = new SolidColorBrush(Colors.Transparent);
            detectorWnd.BorderThickness = new Thickness(0);
            detectorWnd.BorderBrush = new SolidColorBrush(Colors.Transparent);
            _detector1DrawingWnd.SetDrawingController(_detector1DrawingController, true);
            _detector1ImageContainer = new NovelBitmapImageContainer();
            string detector1FilePath = Path.Combine(Directory.GetCurrentDirectory(), "..\\Skin\\SPECTdetector1.png");
            _detector1ImageContainer.OpenBitmapFile(detector1FilePath);
            _detector1DrawingController.SetDrawingObject(_detector1ImageContainer);
            (_detector1DrawingController as NovelImageController).BackgroundColor = Colors.Transparent;
            (_detector1DrawingController as NovelImageController).BrushBackground = false;
            (_detector1DrawingController as NovelImageController).DrawFrame = false;
            _detector1DrawingWnd.BackgroundColor = Colors.Transparent;
            _detector1DrawingWnd.InvalidateDrawingWnd();

            _detector2DrawingController = NovelGeneralFactory.Instance().CreateObject("NovelImageController") as NovelImageInterface.INovelGeneralDrawingController;
            _detector2DrawingWnd = NovelGeneralFactory.Instance().CreateObject("NovelImageWindow") as NovelImageInterface.INovelGeneralDrawingWnd;
            UserControl detectorWnd2 = _detector2DrawingWnd as UserControl;
            ImageGrid.Children.Add(detectorWnd2);
            detectorWnd2.Background = new SolidColorBrush(Colors.Transparent);
            detectorWnd2.BorderThickness = new Thickness(0);
            detectorWnd2.BorderBrush = new SolidColorBrush(Colors.Transparent);
            _detector2DrawingWnd.SetDrawingController(_detector2DrawingController, true);
            _detector2ImageContainer = new NovelBitmapImageContainer();
            string detector2FilePath = Path.Combine(Directory.GetCurrentDirectory(), "..\\Skin\\SPECTdetector2.png");
            _detector2ImageContainer.OpenBitmapFile(detector2FilePath);
            _detector2DrawingController.SetDrawingObject(_detector2ImageContainer);
            (_detector2DrawingController as NovelImageController).BackgroundColor = Colors.Transparent;
            (_detector2DrawingController as NovelImageController).BrushBackground = false;
            (_detector2DrawingController as NovelImageController).DrawFrame = false;
            _detector2DrawingWnd.BackgroundColor = Colors.Transparent;
            _detector2DrawingWnd.InvalidateDrawingWnd();
        }

        /// <summary>
        /// All three windows are set to the grid's full new size so the layers stay stacked over
        /// the same area.
        /// </summary>
        private void ImageGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _mainframeDrawingWnd.MoveDrawingWnd(0, 0, e.NewSize.Width, e.NewSize.Height);
            _detector1DrawingWnd.MoveDrawingWnd(0, 0, e.NewSize.Width, e.NewSize.Height);
            _detector2DrawingWnd.MoveDrawingWnd(0, 0, e.NewSize.Width, e.NewSize.Height);
            // The detectors are placed again from the stored position on the refitted gantry.
            SetDetectorPosition(_DetectorPositionInfo.R, _DetectorPositionInfo.X1, _DetectorPositionInfo.Y1, _DetectorPositionInfo.A1,
                _DetectorPositionInfo.X2, _DetectorPositionInfo.Y2, _DetectorPositionInfo.A2);
        }

        /// <summary>
        /// Brings a detector layer to a known scale before it is placed. After FitView, the factor
        /// is overwritten with the mainframe's current factor divided by 1.2, keeping the detector
        /// in proportion to the gantry; e.g. a mainframe factor of 0.6 gives 0.5.
        /// </summary>
        private void Reset(NovelImageController detectorImageController)
        {
            detectorImageController.FitView();

            var mainFactor = (_mainframeDrawingController as NovelImageController).GetCurrentImage().GetFactor();
            var factor = mainFactor / 1.2;
            detectorImageController.SetFactor(factor);
        }

        /// <summary>
        /// Each preset passes identical X, Y and A values for both detectors; SetDetectorPosition
        /// itself places detector 2 opposite and turns its angle the other way.
        /// </summary>
        public void SetHMode()
        {
            // Trace: R=0 and Y1=250 give a radial distance of 250/5.625+30 ≈ 74.44, so detector 1
            // sits at (122.5, 29.56) with rotation 180, and detector 2, at R2=180, sits at (122.5,
            // 178.44) with rotation 0.
            SetDetectorPosition(0, 0, 250, 0, 0, 250, 0.0);
        }

        public void SetVMode()
        {
            SetDetectorPosition(-170, 400, 89.5, -38.8, 400, 89.5, -38.8);
        }

        public void SetLMode()
        {
            SetDetectorPosition(-90, 400, 101, -45, 400, 101, -45);
        }

        /// <summary>
        /// The Inside and Outside presets differ only in A (0 against -180), and High against Low
        /// only in the sign of R (-90 against 90).
        /// </summary>
        public void SetInsideHighMode()
        {
            SetDetectorPosition(-90, 400, 250, 0, 400, 250, 0);
        }

        public void SetInsideLowMode()
        {
            SetDetectorPosition(90, 400, 250, 0, 400, 250, 0);
        }

        public void SetOutsideHighMode()
        {
            SetDetectorPosition(-90, 400, 250, -180, 400, 250, -180);
        }

        public void SetOutsideLowMode()
        {
            SetDetectorPosition(90, 400, 250, -180, 400, 250, -180);
        }

        /// <summary>
        /// Stretcher and Plane likewise differ only in the sign of R.
        /// </summary>
        public void SetStretcherMode()
        {
            SetDetectorPosition(-90, 400, 110, -90, 400, 110, -90);
        }

        public void SetPlaneMode()
        {
            SetDetectorPosition(90, 400, 110, -90, 400, 110, -90);
        }

        /// <summary>
        /// Centres a detector picture on a point given in mainframe image coordinates. The point is
        /// mapped to view coordinates through the mainframe image, and half the detector size times
        /// its factor is taken off. Called after Reset, it centres at the scale Reset set. Example:
        /// view point (300, 200), image 100×60, factor 0.5 give offset (275, 185).
        /// </summary>
        private void SetDetectorCenterPos(NovelImageController detectorImageController, Point ptOP)
        {
            var detectorFactor = detectorImageController.GetCurrentImage().GetFactor();
            int imageWidth = 0;
            int imageHeight = 0;
            detectorImageController.GetCurrentImage().GetImageSize(ref imageWidth, ref imageHeight);

            Point pt = ptOP;
            (_mainframeDrawingController as NovelImageController).GetCurrentImage().OPtoVP(ref pt);
            detectorImageController.SetFactor(detectorFactor);
            // The detector picture's top-left offset is set so that its centre lands on the view
            // point. Half the detector image size, scaled by its factor, is taken away.
            detectorImageController.SetOffset(pt.X - imageWidth / 2.0 * detectorFactor, pt.Y - imageHeight / 2.0 * detectorFactor);
        }

        /// <summary>
        /// Stores all seven arguments before A2 is negated below, so the relative move and rotate
        /// methods add to the caller's values. Each detector goes through Reset, centring, then
        /// Rotate, since centring uses the factor Reset applies.
        /// </summary>
        public void SetDetectorPosition(double R, double X1, double Y1, double A1, double X2, double Y2, double A2)
        {
            _DetectorPositionInfo.R = R;
            _DetectorPositionInfo.X1 = X1;
            _DetectorPositionInfo.Y1 = Y1;
            _DetectorPositionInfo.A1 = A1;
            _DetectorPositionInfo.X2 = X2;
            _DetectorPositionInfo.Y2 = Y2;
            _DetectorPositionInfo.A2 = A2;

            // Y becomes the radial distance from the pivot and X the sideways shift, both in
            // mainframe pixels; e.g. Y1=101 and X1=400 give x1 ≈ 47.96 and y1 ≈ 71.11.
            double x1 = Y1 / _PixelSize + _Y0pic;
            double y1 = X1 / _PixelSize;

            // R is folded into [-180, 180] by whole turns, e.g. 190 becomes -170. The folded value
            // feeds both the trigonometry and the rotation angle.
            double R1 = R;
            while (R1 > 180.0)
                R1 -= 360.0;
            while (R1 < -180.0)
                R1 += 360;

            Point pt = new Point();
            // The radial step runs along (sin R, -cos R), so R=0 points toward smaller Y and R=90
            // toward larger X. The sideways step runs along (cos R, sin R), at right angles to it.
            pt.X = _MainframeCenter.X + x1 * Math.Sin(R1 * Math.PI / 180.0);
            pt.Y = _MainframeCenter.Y - x1 * Math.Cos(R1 * Math.PI / 180.0);
            pt.X = pt.X + y1 * Math.Cos(R1 * Math.PI / 180.0);
            pt.Y = pt.Y + y1 * Math.Sin(R1 * Math.PI / 180.0);

            this.Reset(_detector1DrawingController as NovelImageController);
            // After centring, the picture is turned by 180 - R1 + A1 degrees.
            this.SetDetectorCenterPos(_detector1DrawingController as NovelImageController, pt);
            (_detector1DrawingController as NovelImageController).Rotate(-R1 + 90.0 + A1 + 90.0);

            double x2 = Y2 / _PixelSize + _Y0pic;
            double y2 = X2 / _PixelSize;
            // Detector 2 is swung half a turn from detector 1. Because the cos and sin of R+180
            // are the negatives of those of R, subtracting the sideways step moves both detectors
            // the same screen direction for the same X.
            double R2 = R + 180.0;
            while (R2 > 180.0)
                R2 -= 360.0;
            while (R2 < -180.0)
                R2 += 360;
            // A2 is negated only for drawing, so the final angle is 180 - R2 - A2 and equal A
            // values turn detector 2 the opposite way from detector 1.
            A2 = -A2;
            Point pt2 = new Point();
            pt2.X = _MainframeCenter.X + x2 * Math.Sin(R2 * Math.PI / 180.0);
            pt2.Y = _MainframeCenter.Y - x2 * Math.Cos(R2 * Math.PI / 180.0);
            pt2.X = pt2.X - y2 * Math.Cos(R2 * Math.PI / 180.0);
            pt2.Y = pt2.Y - y2 * Math.Sin(R2 * Math.PI / 180.0);

            this.Reset(_detector2DrawingController as NovelImageController);
            this.SetDetectorCenterPos(_detector2DrawingController as NovelImageController, pt2);
            (_detector2DrawingController as NovelImageController).Rotate(-R2 + 90.0 + A2 + 90.0);
        }

        /// <summary>
        /// Adds to the stored R and replays. R is folded only locally, so the stored value can pass
        /// ±180 over repeated calls while the drawing matches its folded value.
        /// </summary>
        public void MainframeRotate(double angle)
        {
            SetDetectorPosition(_DetectorPositionInfo.R + angle, _DetectorPositionInfo.X1, _DetectorPositionInfo.Y1, _DetectorPositionInfo.A1,
                _DetectorPositionInfo.X2, _DetectorPositionInfo.Y2, _DetectorPositionInfo.A2);
        }

        /// <summary>
        /// Adds the same angle to A1 and A2; because A2 is negated when drawn, the two pictures
        /// turn in opposite senses.
        /// </summary>
        public void DetectorRotate(double angle)
        {
            SetDetectorPosition(_DetectorPositionInfo.R, _DetectorPositionInfo.X1, _DetectorPositionInfo.Y1, _DetectorPositionInfo.A1 + angle,
                _DetectorPositionInfo.X2, _DetectorPositionInfo.Y2, _DetectorPositionInfo.A2 + angle);
        }

        /// <summary>
        /// Shifts both X values; with the sign handling in SetDetectorPosition both detectors slide
        /// the same way, one mainframe pixel per 5.625 units.
        /// </summary>
        public void XMove(double move)
        {
            SetDetectorPosition(_DetectorPositionInfo.R, _DetectorPositionInfo.X1 + move, _DetectorPositionInfo.Y1, _DetectorPositionInfo.A1,
                _DetectorPositionInfo.X2 + move, _DetectorPositionInfo.Y2, _DetectorPositionInfo.A2);
        }

        /// <summary>
        /// Shifts both Y values, changing both radial distances together; e.g. +56.25 moves each
        /// detector 10 mainframe pixels along its radial direction.
        /// </summary>
        public void YMove(double move)
        {
            SetDetectorPosition(_DetectorPositionInfo.R, _DetectorPositionInfo.X1, _DetectorPositionInfo.Y1 + move, _DetectorPositionInfo.A1,
                _DetectorPositionInfo.X2, _DetectorPositionInfo.Y2 + move, _DetectorPositionInfo.A2);
        }

        /// <summary>
        /// Value copy of the last arguments, overwritten whole on each SetDetectorPosition call; A2
        /// is kept as passed, not negated.
        /// </summary>
        struct DetectorPositionInfo
        {
            public double R { get; set; }
            public double X1 { get; set; }
            public double Y1 { get; set; }
            public double A1 { get; set; }
            public double X2 { get; set; }
            public double Y2 { get; set; }
            public double A2 { get; set; }   
        }
    }
}
