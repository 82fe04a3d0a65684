// Stand-in for the SharpVectors SVG library, which no package registry here serves.
// It is not an SVG renderer: it keeps the calls the program makes working. FileSvgReader.Read
// gives an empty drawing for a file that exists and null for one that does not, and
// SvgDrawingCanvas shows whatever drawing it is handed.
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using SharpVectors.Renderers.Wpf;

namespace SharpVectors.Renderers.Wpf
{
    public class WpfDrawingSettings
    {
    }
}

namespace SharpVectors.Converters
{
    public class FileSvgReader
    {
        public FileSvgReader(WpfDrawingSettings settings)
        {
        }

        public bool SaveXaml { get; set; }
        public bool SaveZaml { get; set; }

        public DrawingGroup Read(string path)
        {
            return File.Exists(path) ? new DrawingGroup() : null;
        }
    }
}

namespace SharpVectors.Runtime
{
    public class SvgDrawingCanvas : Canvas
    {
        private Drawing drawing;

        public void RenderDiagrams(DrawingGroup diagrams)
        {
            drawing = diagrams;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (drawing != null)
                dc.DrawDrawing(drawing);
        }
    }
}
