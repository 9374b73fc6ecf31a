/*
 * Shows a photo with a grid overlay on a SkiaSharp canvas and exports the result as an image. The
 * view model supplies the image path and grid settings. Its GridInfoChanged event triggers a
 * repaint, and its NewOutputImageRequested event sets a pending flag before a repaint. All drawing
 * happens in the paint handler: it fits a display rectangle to the surface and stores it on the
 * view model, draws the bitmap, then the overlay, and only then, if a save is pending, snapshots
 * that rectangle for the image file service. Saving therefore waits for a completed paint pass.
 */
using EvriDor.ArtistGrid.Models;
using EvriDor.ArtistGrid.Services;
using EvriDor.ArtistGrid.ViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;

namespace EvriDor.ArtistGrid.Views;

public partial class PhotoGridEditorPage : ContentPage
{
    /// <summary>
    /// Set by SaveImageFile and cleared by the next paint that decodes the bitmap; if the image
    /// file is missing, it stays set until a later paint succeeds.
    /// </summary>
    private bool _PendingSaveImageRequest;

    private PhotoGridEditorViewModel _DataContext { get; set; }

    public PhotoGridEditorPage(GridPhoto gridPhotoInfo)
    {
        _DataContext = new PhotoGridEditorViewModel(gridPhotoInfo);
        InitializeComponent();
        BindingContext = _DataContext;

        // Both subscriptions end in InvalidateSurface, so SkiaCanvas_PaintSurface is the only
        // place that draws or saves.
        _DataContext.GridInfoChanged += _DataContext_GridInfoChanged;
        _DataContext.NewOutputImageRequested += SaveImageFile;
    }

    private void _DataContext_GridInfoChanged()
    {
        // Redraw the Skia Canvas Container and Image,
        imgContainerCanvas.InvalidateSurface();
    }

    private void SkiaCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
    {
        SKImageInfo info = e.Info;
        SKRectI surface = info.Rect;
        SKCanvas canvas = e.Surface.Canvas;
        SKSurface surfaceRef = e.Surface;

        // Zero counts are raised to 1 and written back to the model, so the divisions by
        // ColumnCount and RowCount in DrawOverlayGridOnImageCanvas never divide by zero.
        if (_DataContext.GridPhotoInfo.RowCount == 0)
        {
            _DataContext.GridPhotoInfo.RowCount = 1;
        }
        if (_DataContext.GridPhotoInfo.ColumnCount == 0)
        {
            _DataContext.GridPhotoInfo.ColumnCount = 1;
        }

        canvas.Clear();

        // calculate the scaling so the sketch fits entirely in the canvas area
        SKRectI unScaledBounds = surface.AspectFit(_DataContext.ImageOriginalSize);
        // Height-to-width ratio of the image; each branch below computes half of the scaled size
        // and spreads it either side of the fitted rectangle's centre.
        double scale = _DataContext.GridPhotoInfo.ImageHeight / _DataContext.GridPhotoInfo.ImageWidth;
        // Example: a 1000x800 surface and a 1000x2000 image fit to 400x800 with MidX 500; scale 2
        // gives scaledWidth round(800 / 4) = 200, so the bounds run from 300 to 700. If neither
        // branch matches, ImageDisplayBounds keeps its previous value.
        if (unScaledBounds.Height == surface.Height)
        {
            // Bounds fit in surface, so we know the width is MUCH smaller, doesn't fill the surface area.
            // We want to scale the height rather than resize based on width.
            int scaledWidth = (int)System.Math.Round(surface.Height / (scale * 2));

            _DataContext.ImageDisplayBounds = new SKRectI()
            {
                Left = unScaledBounds.MidX - scaledWidth,
                Top = 0,
                Bottom = surface.Height,
                Right = unScaledBounds.MidX + scaledWidth
            };
        }
        else if (unScaledBounds.Width == surface.Width)
        {
            // Original bounds were scaled maximal to width, so we need to recalculate the height.
            // We want to scale the width rather than resize based on height.
            int scaledHeight = (int)System.Math.Round(surface.Width * scale / 2);

            // Example: a 1000x800 surface and a 2000x1000 image fit to 1000x500 with MidY 400;
            // scale 0.5 gives scaledHeight 250, so the bounds run from 150 to 650.
            _DataContext.ImageDisplayBounds = new SKRectI()
            {
                Left = 0,
                Top = unScaledBounds.MidY - scaledHeight,
                Bottom = unScaledBounds.MidY + scaledHeight,
                Right = surface.Width
            };
        }

        // The file is decoded from disk again on every paint, and a missing path shows the error
        // toast on every repaint.
        if (!string.IsNullOrEmpty(_DataContext.GridPhotoInfo.ImageFilePath) && System.IO.File.Exists(_DataContext.GridPhotoInfo.ImageFilePath))
        {
            using SKBitmap imageBitmap = SKBitmap.Decode(_DataContext.GridPhotoInfo.ImageFilePath);
            if (imageBitmap is not null)
            {
                // Now draw the image
                canvas.DrawBitmap(imageBitmap, _DataContext.ImageDisplayBounds);

                // Now draw the grid overlay.
                DrawOverlayGridOnImageCanvas(canvas);
                // Checked only after the bitmap and overlay are drawn, so the snapshot includes
                // the grid; the flag is cleared before saving, so a failed save is not retried on
                // the next paint.
                if (_PendingSaveImageRequest)
                {
                    _PendingSaveImageRequest = false;

                    // Snapshotting only the display bounds leaves out the empty margins the aspect
                    // fit leaves around the image.
                    using var snapshotImage = surfaceRef.Snapshot(_DataContext.ImageDisplayBounds);
                    SaveCanvasAsImage(snapshotImage);
                }
            }
        }
        else
        {
            _DataContext.ToastServiceRef.ShowToastMessage(ToastMessageType.ERROR, "Could not find image file to edit !");
        }
    }

    /// <summary>
    /// Image file and toast services are resolved through DependencyService on each call; a false
    /// return from SaveImageToPublicSpace is reported as an error toast.
    /// </summary>
    private void SaveCanvasAsImage(SKImage image)
    {
        IImageFileManager imageFileManagerSvrc = DependencyService.Get<IImageFileManager>();
        if (!imageFileManagerSvrc.SaveImageToPublicSpace(_DataContext.GridPhotoInfo, image))
        {
            IToastService toastSvrc = DependencyService.Get<IToastService>();
            toastSvrc.ShowToastMessage(ToastMessageType.ERROR, "Could not save image !");
        }
    }

    /// <summary>
    /// Draws the outer grid lines across the whole display bounds, then, when either option is on,
    /// per-cell diagonals and row and column labels.
    /// </summary>
    private void DrawOverlayGridOnImageCanvas(SKCanvas canvasRef)
    {
        using SKPaint gridLinePaint = new SKPaint()
        {
            StrokeWidth = _DataContext.GridPhotoInfo.OuterGridLineThickness,
            Color = Color.FromHex(_DataContext.GridPhotoInfo.OuterGridColor).ToSKColor(),
            IsAntialias = true
        };

        // Divided as floats, so the lines fall on the cell borders; for example a 1000 pixel width
        // over 3 columns gives 333.33.
        float cellWidth = (float)_DataContext.ImageDisplayBounds.Width / _DataContext.GridPhotoInfo.ColumnCount;
        float cellHeight = (float)_DataContext.ImageDisplayBounds.Height / _DataContext.GridPhotoInfo.RowCount;

        // The first vertical line starts one cell width in from the left edge, so the image's
        // outer edges get no lines.
        SKPoint startPoint = new SKPoint
        {
            X = (_DataContext.ImageDisplayBounds.Left) + cellWidth,
            Y = _DataContext.ImageDisplayBounds.Top
        };
        SKPoint endPoint = new SKPoint
        {
            X = (_DataContext.ImageDisplayBounds.Left) + cellWidth,
            Y = _DataContext.ImageDisplayBounds.Bottom,
        };
        // Draw vertical lines
        for (int c = 0; c < _DataContext.GridPhotoInfo.ColumnCount; c++)
        {
            // The loop runs ColumnCount times, but the last pass draws nothing, giving ColumnCount
            // - 1 interior lines; 3 columns give lines at one third and two thirds of the width.
            if (c < _DataContext.GridPhotoInfo.ColumnCount - 1)
            {
                canvasRef.DrawLine(startPoint, endPoint, gridLinePaint);

                startPoint.X += cellWidth;
                endPoint.X += cellWidth;
            }
        }

        // Same scheme for horizontal lines: the first line is one cell height below the top,
        // giving RowCount - 1 interior lines.
        startPoint = new SKPoint
        {
            Y = _DataContext.ImageDisplayBounds.Top + cellHeight,
            X = _DataContext.ImageDisplayBounds.Left
        };
        endPoint = new SKPoint
        {
            Y = _DataContext.ImageDisplayBounds.Top + cellHeight,
            X = _DataContext.ImageDisplayBounds.Right
        };
        // Draw horizontal lines
        for (int r = 0; r < _DataContext.GridPhotoInfo.RowCount; r++)
        {
            if (r < _DataContext.GridPhotoInfo.RowCount - 1)
            {
                canvasRef.DrawLine(startPoint, endPoint, gridLinePaint);

                startPoint.Y += cellHeight;
                endPoint.Y += cellHeight;
            }
        }

        // Draw the inner grid and text labels
        if (_DataContext.GridPhotoInfo.ShowInnerGrid || _DataContext.GridPhotoInfo.ShowTextLabels)
        {
            using SKPaint innerGridPaint = new SKPaint()
            {
                StrokeWidth = _DataContext.GridPhotoInfo.InnerGridLineThickness,
                Color = Color.FromHex(_DataContext.GridPhotoInfo.InnerGridColor).ToSKColor(),
                IsAntialias = true
            };

            using SKPaint labelPaint = new SKPaint()
            {
                TextSize = 30,
                Color = Color.FromHex(_DataContext.GridPhotoInfo.TextLabelColor).ToSKColor(),
                IsAntialias = true
            };

            // Corners are recomputed for each cell from its index times the cell size rather than
            // accumulated, so each cell lines up with the outer grid lines.
            SKPoint cellLocation;
            SKPoint bottomRight;
            SKPoint topRight;
            SKPoint bottomLeft;
            SKPoint textLocation;

            for (int c = 0; c < _DataContext.GridPhotoInfo.ColumnCount; c++)
            {
                for (int r = 0; r < _DataContext.GridPhotoInfo.RowCount; r++)
                {
                    //1, 1
                    cellLocation = new SKPoint
                    {
                        X = (_DataContext.ImageDisplayBounds.Left) + (c * cellWidth),
                        Y = (_DataContext.ImageDisplayBounds.Top) + (r * cellHeight)
                    };
                    //2, 1
                    topRight = new SKPoint
                    {
                        X = (_DataContext.ImageDisplayBounds.Left) + ((c + 1) * cellWidth),
                        Y = (_DataContext.ImageDisplayBounds.Top) + (r * cellHeight)
                    };
                    //1, 2
                    bottomLeft = new SKPoint
                    {
                        X = (_DataContext.ImageDisplayBounds.Left) + (c * cellWidth),
                        Y = (_DataContext.ImageDisplayBounds.Top) + ((r + 1) * cellHeight)
                    };
                    //2, 2
                    bottomRight = new SKPoint
                    {
                        X = (_DataContext.ImageDisplayBounds.Left) + (((c + 1) * cellWidth)),
                        Y = (_DataContext.ImageDisplayBounds.Top) + ((r + 1) * cellHeight)
                    };

                    // Two diagonals form an X through each cell.
                    if (_DataContext.GridPhotoInfo.ShowInnerGrid)
                    {
                        // Diagonal line- start on top left, to end on bottom right of grid position
                        canvasRef.DrawLine(cellLocation, bottomRight, innerGridPaint);

                        // Diagonal line- start on top right, to end on bottom left of grid position
                        canvasRef.DrawLine(topRight, bottomLeft, innerGridPaint);
                    }
                    if (_DataContext.GridPhotoInfo.ShowTextLabels)
                    {
                        // Only the top row gets column labels, centred in each column; the
                        // baseline sits TextSize (30) below the top so the text stays inside the
                        // image.
                        if (r == 0)
                        {
                            textLocation = new SKPoint
                            {
                                X = (float)System.Math.Round(_DataContext.ImageDisplayBounds.Left + (c * cellWidth) + (cellWidth * 0.5)),
                                Y = _DataContext.ImageDisplayBounds.Top + labelPaint.TextSize
                            };
                            // TextAlign is set before each label because one paint is shared by
                            // centred column labels and left-aligned row labels.
                            labelPaint.TextAlign = SKTextAlign.Center;
                            canvasRef.DrawText("C" + (c + 1) ?? "", textLocation, labelPaint);
                        }
                        // Only the first column gets row labels, 5 pixels from the left edge, with
                        // the baseline at the cell's vertical centre.
                        if (c == 0)
                        {
                            textLocation = new SKPoint
                            {
                                X = _DataContext.ImageDisplayBounds.Left + 5,
                                Y = (float)System.Math.Round(_DataContext.ImageDisplayBounds.Top + (r * cellHeight) + (cellHeight * 0.5))
                            };
                            labelPaint.TextAlign = SKTextAlign.Left;
                            canvasRef.DrawText("R" + (r + 1) ?? "", textLocation, labelPaint);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does not save directly: the snapshot needs a freshly painted surface, so the save runs
    /// inside the paint handler.
    /// </summary>
    private void SaveImageFile()
    {
        _PendingSaveImageRequest = true; // Wait untill Canvas is done Painting it's next surface.
        imgContainerCanvas.InvalidateSurface(); // Repaint the surface
    }
}
