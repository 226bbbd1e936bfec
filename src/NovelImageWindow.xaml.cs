using NovelImageInterface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NovelImageWindowNS
{
    /// <summary>
    /// Shows what its drawing controller draws, over its own background colour.
    /// </summary>
    public partial class NovelImageWindow : UserControl, INovelGeneralDrawingWnd
    {
        INovelGeneralDrawingController _drawingController = null;
        bool _fitView = false;

        public Color BackgroundColor { get; set; } = Colors.White;

        public NovelImageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Joins this window and the controller both ways. With fitView, the controller refits its
        /// picture each time the window is moved or sized.
        /// </summary>
        public void SetDrawingController(INovelGeneralDrawingController drawingController, bool fitView)
        {
            _drawingController = drawingController;
            _fitView = fitView;
            _drawingController.SetDrawingWnd(this);
            InvalidateDrawingWnd();
        }

        public void InvalidateDrawingWnd()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Places and sizes the window inside its parent and gives the controller that view size.
        /// The window is stretched and sized by its margins, not by Width and Height, since those
        /// would keep the parent from ever getting smaller than the window.
        /// </summary>
        public void MoveDrawingWnd(double x, double y, double width, double height)
        {
            FrameworkElement parent = Parent as FrameworkElement;
            Margin = new Thickness(x, y, parent.ActualWidth - x - width, parent.ActualHeight - y - height);
            _drawingController.SetViewSize(width, height);
            if (_fitView)
                _drawingController.FitView();
            InvalidateDrawingWnd();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(new SolidColorBrush(BackgroundColor), null, new Rect(RenderSize));
            _drawingController?.Draw(drawingContext);
        }
    }
}
