using NovelBitmapObject;
using System.Windows.Media;

namespace NovelImageInterface
{
    /// <summary>
    /// Owns the picture shown in one drawing window and how it is drawn. The window hands it its
    /// view size and lets it draw; the controller tells the window when to draw again.
    /// </summary>
    public interface INovelGeneralDrawingController
    {
        void SetDrawingObject(NovelBitmapImageContainer drawingObject);
        void SetDrawingWnd(INovelGeneralDrawingWnd drawingWnd);
        void SetViewSize(double width, double height);
        void FitView();
        void Draw(DrawingContext drawingContext);
    }

    /// <summary>
    /// A window that shows what its drawing controller draws.
    /// </summary>
    public interface INovelGeneralDrawingWnd
    {
        Color BackgroundColor { get; set; }
        void SetDrawingController(INovelGeneralDrawingController drawingController, bool fitView);
        void InvalidateDrawingWnd();
        void MoveDrawingWnd(double x, double y, double width, double height);
    }
}
