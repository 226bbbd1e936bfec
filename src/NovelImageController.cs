/*
 * Keeps a picture container and the window it is shown in, and draws the container into that
 * window's DrawingContext within a view of the size the window hands it. The container holds the
 * view state, so each change here is passed to the container, after which the window is asked to
 * redraw and calls Draw back. The view size starts at zero and must be set before FitView and Draw
 * cover the view; setting it does not redraw.
 */
using NovelBitmapObject;
using NovelImageInterface;
using System.Windows;
using System.Windows.Media;

namespace NovelImageControllerNS
{
    /// <summary>
    /// Draws one picture in its window. Every change of the picture's view made here redraws the
    /// window.
    /// </summary>
    public class NovelImageController : INovelGeneralDrawingController
    {
        /// <summary>
        /// Held by reference, so changes made to the container elsewhere show at the next redraw.
        /// </summary>
        NovelBitmapImageContainer _drawingObject = null;
        INovelGeneralDrawingWnd _drawingWnd = null;
        Size _viewSize = new Size(0, 0);

        public Color BackgroundColor { get; set; } = Colors.Black;
        public bool BrushBackground { get; set; } = true;
        public bool DrawFrame { get; set; } = true;

        public void SetDrawingObject(NovelBitmapImageContainer drawingObject)
        {
            _drawingObject = drawingObject;
            InvalidateDrawingWnd();
        }

        public NovelBitmapImageContainer GetCurrentImage()
        {
            return _drawingObject;
        }

        public void SetDrawingWnd(INovelGeneralDrawingWnd drawingWnd)
        {
            _drawingWnd = drawingWnd;
        }

        public void SetViewSize(double width, double height)
        {
            _viewSize = new Size(width, height);
        }

        public void FitView()
        {
            // For a 1000x600 picture in a 500x450 view the factor is min(0.5, 0.75) = 0.5 and the
            // offset is (0, 75). With no container, only the redraw happens.
            _drawingObject?.FitView(_viewSize.Width, _viewSize.Height);
            InvalidateDrawingWnd();
        }

        public void SetFactor(double factor)
        {
            // Needs a container set first, unlike FitView.
            _drawingObject.SetFactor(factor);
            InvalidateDrawingWnd();
        }

        public void SetOffset(double x, double y)
        {
            _drawingObject.SetOffset(x, y);
            InvalidateDrawingWnd();
        }

        /// <summary>
        /// Turns the picture about its own centre, counter-clockwise on screen for a positive
        /// angle, adding to its present rotation.
        /// </summary>
        public void Rotate(double degrees)
        {
            _drawingObject.Rotate(degrees);
            InvalidateDrawingWnd();
        }

        public void Draw(DrawingContext drawingContext)
        {
            if (BrushBackground)
                drawingContext.DrawRectangle(new SolidColorBrush(BackgroundColor), null, new Rect(_viewSize));
            // With no picture, the brushed background is all that is drawn.
            if (_drawingObject?.Bitmap == null)
                return;
            Rect imageRect = new Rect(0, 0, _drawingObject.Bitmap.PixelWidth, _drawingObject.Bitmap.PixelHeight);
            // Reused for the frame below, so the frame follows the scaled and turned picture.
            MatrixTransform transform = new MatrixTransform(_drawingObject.GetViewMatrix());
            drawingContext.PushTransform(transform);
            drawingContext.DrawImage(_drawingObject.Bitmap, imageRect);
            drawingContext.Pop();
            // The frame's geometry is transformed, not the pen, so it stays one view pixel wide.
            if (DrawFrame)
                drawingContext.DrawGeometry(null, new Pen(Brushes.Gray, 1.0), new RectangleGeometry(imageRect, 0, 0, transform));
        }

        /// <summary>
        /// Does nothing until a window is set.
        /// </summary>
        void InvalidateDrawingWnd()
        {
            _drawingWnd?.InvalidateDrawingWnd();
        }
    }
}
