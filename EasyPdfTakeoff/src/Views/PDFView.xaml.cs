using EasyPdfTakeoff.Controls;
using EasyPdfTakeoff.Models;
using EasyPdfTakeoff.ViewModels;
using LinqToDB;
using Newtonsoft.Json;
using Patagames.Pdf.Net;
using PdfSharp.Pdf.IO;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Windows.PdfViewer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace EasyPdfTakeoff.Views
{
    /// <summary>
	/// This class represents a customizable window for selecting a region on a PDF page.
	/// It extends WPF's Window class and implements interactivity for region selection, 
	/// capturing user-drawn rectangles, and displaying PDF content.
	/// </summary>
	public partial class PDFView : Window
    {
        /// <summary>
        /// This holds the dialog text from the start of a capture until CaptureRegion uses it.
        /// </summary>
        private String Description = "";
        /// <summary>
        /// Gets the region selected by the user on the PDF page.
        /// Coordinates are represented using WPF's Rect structure.
        /// </summary>
        public Rect SelectedRegion { get; private set; }

        /// <summary>
        /// Indicates whether a region has been successfully selected.
        /// </summary>
        public bool RegionSelected { get; private set; }

        private Point startPoint;
        private RectangleGeometry captureRegion;

        public BlockViewModel blockViewModel;
        private PageNavigationItem PageNav;
        private PdfLoadedDocument loadedDocument;
        private PdfSquareAnnotation Square;
        private System.Drawing.RectangleF bounds;
        private String Mode { get; set; } = "";
        private bool IsSelectionActive { get; set; } = false;
        private BlockDisplay SelectedScreenshotItem { get; set; } = null;
        private BlockDisplay SelectedBlockItem { get; set; } = null;
        private bool itemCreated = false;
        public PDFView(PageNavigationItem pageNav)
        {
            InitializeComponent();

            PDFViewer.RenderingEngine = PdfRenderingEngine.Pdfium;
            loadedDocument = PDFViewer.LoadedDocument;
            PageNav = pageNav;

            blockViewModel = new BlockViewModel();

            PDFViewer.PreviewMouseDown += PDFViewer_MouseDown;
            PDFViewer.IsHitTestVisible = true;

            // Document laad event
            PDFViewer.DocumentLoaded += PDFViewer_DocumentLoaded;
            // The view model is stored on the page's main window view model. Later windows for the
            // same page then reuse its lists, including screenshots taken earlier.
            if (pageNav.mainWindowViewModel == null)
            {
                pageNav.mainWindowViewModel = new MainWindowViewModel();
            }

            // Blocks are read from disk only the first time. On that path the screenshot list gets
            // bound when the first screenshot is captured.
            if (pageNav.mainWindowViewModel.BlockViewModel == null)
            {
                //Import Blocks List Here
                ImportBlocks();
                pageNav.mainWindowViewModel.BlockViewModel = blockViewModel;
                BlockListbox.ItemsSource = blockViewModel.BlockList;
            }
            else
            {
                blockViewModel = pageNav.mainWindowViewModel.BlockViewModel;
                ScreenShotListbox.ItemsSource = blockViewModel.ScreenshotList;
                BlockListbox.ItemsSource = blockViewModel.BlockList;
            }
        }

        public void ImportBlocks()
        {
            string blocksFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Blocks");
            string filePath = System.IO.Path.Combine(blocksFolder, "Blocks.json");

			if (!System.IO.Directory.Exists(blocksFolder))
            {
                System.IO.Directory.CreateDirectory(blocksFolder);
            }

            if (!System.IO.File.Exists(filePath))
            {
                System.IO.File.WriteAllText(filePath, JsonConvert.SerializeObject(new List<BlockDisplay>(), Newtonsoft.Json.Formatting.Indented));
            }

			// If the file holds a JSON null, the result is null. If it holds an empty array, the
			// view model keeps its existing BlockList.
			ObservableCollection<BlockDisplay> blocks = JsonConvert.DeserializeObject<ObservableCollection<BlockDisplay>>(System.IO.File.ReadAllText(filePath));
            if (blocks != null)
            {
                if (blocks.Count > 0)
                {
                    blockViewModel.BlockList = blocks;
                    //haal image op en zet het in de bitmap
                    foreach (BlockDisplay block in blockViewModel.BlockList)
                    {
                        // Location is a file name relative to the Blocks folder, as written by
                        // ExportBlocks.
                        string locationCombinedPath = System.IO.Path.Combine(blocksFolder, block.Location);
                        block.Bitmap = new System.Drawing.Bitmap(locationCombinedPath);
						// Convert the System.Drawing.Bitmap to a WPF ImageSource (BitmapImage)
						BitmapImage imageSource = new BitmapImage();
                        imageSource.BeginInit();
                        imageSource.UriSource = new Uri(locationCombinedPath, UriKind.Absolute); // Load from file path
                        imageSource.CacheOption = BitmapCacheOption.OnLoad; // Load the image immediately
                        imageSource.EndInit();
                        imageSource.Freeze(); // Freeze for usage across threads

						block.ImageBitmap = imageSource;
                    }
                }
            }
        }

        public void ExportBlocks()
        {
            //Export blocks to the Blocks folder next to the application and update the block models source tag
            string blockImageFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Blocks");
            // On Windows's case-insensitive file system, this names the same file that
            // ImportBlocks reads.
            string blocksPath = System.IO.Path.Combine(blockImageFolder, "blocks.json");
            foreach (BlockDisplay block in blockViewModel.BlockList)
            {
                // A block without a Location was captured in this session. It gets a new PNG with
                // a GUID name, while blocks that were already saved keep their file.
                if (block.Location == "" || block.Location == null)
                {
                    string imageFileName = Guid.NewGuid().ToString() + ".png"; // Random filename with a png extension
                    string imageFullPath = System.IO.Path.Combine(blockImageFolder, imageFileName); // Full path to save the image
                    block.Bitmap.Save(imageFullPath); // Save the image
                    block.Location = imageFileName; // Store the filename in the block
                }
            }
            
            // Check if the directory doesn't exist and create it if necessary
            if (!System.IO.Directory.Exists(blockImageFolder))
            {
                System.IO.Directory.CreateDirectory(blockImageFolder);
            }

            // Check if the file doesn't exist and create it if necessary
            if (!System.IO.File.Exists(blocksPath))
            {
                System.IO.File.WriteAllText(blocksPath, JsonConvert.SerializeObject(new List<BlockDisplay>(), Newtonsoft.Json.Formatting.Indented));
            }
            System.IO.File.WriteAllText(blocksPath, System.Text.Json.JsonSerializer.Serialize(blockViewModel.BlockList, new JsonSerializerOptions { WriteIndented = true }));
        }

        private void PDFViewer_DocumentLoaded(object sender, EventArgs args)
        {
        }

        private void PDFViewer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePosition = e.GetPosition(PDFViewer);

            int pageIndex = PDFViewer.GetPageNumberFromClientPoint(mousePosition);

            // Converteer de client punt naar page punt
            Point pagePoint = PDFViewer.ConvertClientPointToPagePoint(mousePosition, pageIndex);
            // Clicks place items only when no area selection is in progress. If both a screenshot
            // and a block are selected, the screenshot wins.
            if (!IsSelectionActive)
            {
                if (SelectedScreenshotItem != null)
                {
                    // Get the bitmap of the selected screenshot
                    System.Drawing.Bitmap bitmap = SelectedScreenshotItem.Bitmap;

                    // Add the ImageLocation to the pdf
                    AddScreenshotToFirstPage(bitmap, (float)pagePoint.X, (float)pagePoint.Y);

                    //Clear the selected screenshot
                    ScreenShotListbox.SelectedItem = null;
                    // Clearing the selection means one click places one copy. The item must be
                    // selected again to place another.
                    SelectedScreenshotItem = null;
                }
                else if (SelectedBlockItem != null)
                {
                    // add block to pdf here
                    // Get the bitmap of the selected block
                    System.Drawing.Bitmap bitmap = SelectedBlockItem.Bitmap;

                    // Add the ImageLocation to the pdf
                    AddScreenshotToFirstPage(bitmap, (float)pagePoint.X, (float)pagePoint.Y);

                    //Clear the selected block
                    BlockListbox.SelectedItem = null;
                    SelectedBlockItem = null;
                }
                
            }
        }

        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void SavePdf()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Position = 0;
                PDFViewer.LoadedDocument.Save(stream);
                byte[] finalStream = stream.ToArray();
                PageNav.PDFdoc = finalStream;
                PageNav.AnnotationJson = "Hello World";
            }
        }

        private BitmapSource CreateImageSource(Patagames.Pdf.Net.PdfBitmap pdfBitmap)
        {
            // This stream is not disposed. With CacheOption None the BitmapImage may read from it
            // after EndInit, so it must stay open as long as the image is in use.
            MemoryStream memory = new MemoryStream();
            pdfBitmap.Image.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
            memory.Position = 0;
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            //Set the caching to None so that when the document is updated, the same image retrieve.
            bitmapImage.CacheOption = BitmapCacheOption.None;
            bitmapImage.StreamSource = memory;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        private void UpdateTakeoffImage()
        {
            using (Patagames.Pdf.Net.PdfDocument document = Patagames.Pdf.Net.PdfDocument.Load(PageNav.PDFdoc))
            {
                int count = 0;
                foreach (Patagames.Pdf.Net.PdfPage page in document.Pages)
                {
                    double dpix_document = 150.0;
                    double dpiy_document = 150.0;

                    // Get the actual size in pixels
                    int sizeX_document = (int)(page.Width / 72.0 * dpix_document);
                    int sizeY_document = (int)(page.Height / 72.0 * dpiy_document);

                    using Patagames.Pdf.Net.PdfDocument pdfDocument = Patagames.Pdf.Net.PdfDocument.CreateNew();
                    bool isGray = PageNav.mainWindowViewModel.isGrayscaleModeEnableForCurrent;
                    pdfDocument.Pages.ImportPages(document, (count + 1).ToString(), 0);

                    //set the flags accordingly
                    var renderFlags =
                        (isGray ? Patagames.Pdf.Enums.RenderFlags.FPDF_GRAYSCALE : 0) |
                        Patagames.Pdf.Enums.RenderFlags.FPDF_PRINTING | Patagames.Pdf.Enums.RenderFlags.FPDF_ANNOT;

                    using (Patagames.Pdf.Net.PdfBitmap bmp_document = new Patagames.Pdf.Net.PdfBitmap(sizeX_document, sizeY_document, false, false))
                    {
                        // The page is painted white first, so any area the page does not paint
                        // comes out white rather than keeping the bitmap's initial contents.
                        bmp_document.FillRect(0, 0, sizeX_document, sizeY_document, Patagames.Pdf.FS_COLOR.White);

                        // Render the page to the bitmap for the document
                        page.Render(bmp_document, 0, 0, sizeX_document, sizeY_document, Patagames.Pdf.Enums.PageRotate.Normal, renderFlags);

                        BitmapSource imageSource = CreateImageSource(bmp_document);

                        //resize preview screen to 900px width, for improved performance.
                        double scaleFactor = 900.0 / imageSource.Width;
                        PageNav.PreviewImage = new TransformedBitmap(imageSource, new ScaleTransform(scaleFactor, scaleFactor));
                        PageNav.OriginalImage = imageSource;
                        // Both images are frozen so they become immutable and can be used from
                        // other threads.
                        PageNav.OriginalImage.Freeze();
                        PageNav.PreviewImage.Freeze();
                        //Put screenshot as take-off background
                        if (PageNav.PlanTab != null)
                        {
                            Canvas canvas = PageNav.PlanTab.CanvasContent;
                            ImageBrush brush = new ImageBrush
                            {
                                ImageSource = PageNav.OriginalImage,
                                Stretch = Stretch.None
                            };
                            canvas.Background = brush;
                            // Clone gives the plan tab its own unfrozen copy, so it can change
                            // that copy without affecting the frozen shared image.
                            PageNav.PlanTab.OriginalImage = PageNav.OriginalImage.Clone();
                        }
                    }
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Blocks are written to disk on every close, so blocks captured in this window survive
            // the session. Screenshots exist only in the shared view model.
            ExportBlocks();
            // The order matters. Flattening turns the rubber-stamp annotations into page content
            // before SavePdf copies the bytes. SavePdf must run before UpdateTakeoffImage, which
            // renders from PageNav.PDFdoc. Unload comes last because every step before it uses
            // LoadedDocument.
            PdfLoadedAnnotationType[] types = { PdfLoadedAnnotationType.RubberStampAnnotation };
            PDFViewer.LoadedDocument.FlattenAnnotations(types, false);
            SavePdf();
            if (Checkbox_ApplyToTakeoff.IsChecked.Value)
            {
                UpdateTakeoffImage();
            }
            PDFViewer.Unload(true);
        }

        /// <summary>
        /// Captures a specified region of the screen as a Bitmap image.
        /// </summary>
        /// <param name="x">The x-coordinate of the top-left corner of the region.</param>
        /// <param name="y">The y-coordinate of the top-left corner of the region.</param>
        /// <param name="width">The width of the region.</param>
        /// <param name="height">The height of the region.</param>
        /// <returns>A Bitmap containing the captured screen content.</returns>
        public System.Drawing.Bitmap CaptureRegion(int x, int y, int width, int height)
        {
            PdfLoadedPage firstPage = PDFViewer.LoadedDocument.Pages[0] as PdfLoadedPage;
            List<PdfAnnotation> annotationList = new List<PdfAnnotation>();
            Rect captureArea = new Rect(x, y, width, height);

            //Convert to int here
            int screenPosX = (int)Math.Round((double)x);
            int screenPosY = (int)Math.Round((double)y);

            // The width and height must be positive, since a Bitmap cannot be created with a zero
            // size. The coordinates passed to CopyFromScreen are screen pixels.
            System.Drawing.Bitmap screenshot = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(screenshot))
            {
                graphics.CopyFromScreen(screenPosX, screenPosY, 0, 0, new System.Drawing.Size(width, height), System.Drawing.CopyPixelOperation.SourceCopy);
            }

            BlockDisplay unsavedscreenshot = new BlockDisplay();
            unsavedscreenshot.Caption = "New Screenshot";
            // Convert Bitmap to BitmapImage
            using (MemoryStream ms = new MemoryStream())
            {
                // The stream is disposed at the end of this block. OnLoad makes the image decode
                // fully before that happens.
                screenshot.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad; // Use OnLoad for immediate image load
                bitmapImage.StreamSource = ms;
                bitmapImage.EndInit();
                bitmapImage.Freeze(); // Freeze to ensure it's a valid image source, especially for UI elements in XAML

                unsavedscreenshot.ImageBitmap = bitmapImage;
                unsavedscreenshot.Bitmap = screenshot;
            }

            // The dialog text replaces the default caption. Description is then cleared, so each
            // capture uses the text entered when that capture started.
            unsavedscreenshot.Caption = Description;
            Description = "";

			// Mode is still "Screenshot" or "Block" here, because the button handlers reset it
			// only after CaptureNewArea returns. Any other value adds the capture to neither list,
			// but the bitmap is still returned.
			if (Mode == "Screenshot")
            {
                blockViewModel.ScreenshotList.Add(unsavedscreenshot);
                ScreenShotListbox.ItemsSource = blockViewModel.ScreenshotList;
            }
            else if (Mode == "Block")
            {
                blockViewModel.BlockList.Add(unsavedscreenshot);
                BlockListbox.ItemsSource = blockViewModel.BlockList;
            }
            return screenshot;
        }

        public void AddScreenshotToFirstPage(System.Drawing.Bitmap screenshot, float x, float y)
        {
            PdfLoadedPage firstPage = PDFViewer.LoadedDocument.Pages[0] as PdfLoadedPage;
            if (firstPage != null)
            {
                // Convert the Bitmap to a PNG stream
                var ms = new System.IO.MemoryStream();
                // This changes the resolution of the caller's bitmap, which is the bitmap stored
                // in the list item. The drawn size does not depend on it, because DrawImage below
                // is given an explicit width and height.
                screenshot.SetResolution(150, 150);
                screenshot.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                Syncfusion.Pdf.Graphics.PdfBitmap bitmap = new Syncfusion.Pdf.Graphics.PdfBitmap(ms);
                ms.Dispose();
                // The 1.3333 divisor is the 96-to-72 ratio, so the bitmap's pixel size becomes a
                // size in PDF points. The extra 40 moves the stamp up and left of the click. A
                // 400×200 bitmap clicked at (300, 500) gives a 300×150 rectangle at (260, 460).
                System.Drawing.RectangleF rectf = new System.Drawing.RectangleF(x - 40, y - 40, screenshot.Width / 1.3333f, screenshot.Height / 1.3333f);

                // Use a rubber stamp annotation instead of drawing on the page, so the document content itself is not changed.
                if (firstPage.Rotation == PdfPageRotateAngle.RotateAngle90)
                {
                    // Calculate the new position for the bitmap based on the 90-degree rotation
                    float newX = y + 40 - screenshot.Height; // Rotate y coordinate to x, adjust by height of the bitmap
                    // On a page rotated 90 degrees the click's x and y swap roles and are measured
                    // from the other edge. For a page height of 792, a click at (100, 200) and a
                    // 120×60 bitmap: newX = 200 + 40 - 60 = 180 and newY = 792 - 100 + 80 - 120 =
                    // 652.
                    float newY = firstPage.Size.Height - x + 80 - screenshot.Width; // Rotate x coordinate to y, adjust by width of the bitmap

                    // Rotate the rectangle
                    rectf = new System.Drawing.RectangleF(newX, newY, screenshot.Width / 1.3333f, screenshot.Height / 1.3333f);
                }

                PdfRubberStampAnnotation rubberStampAnnotation = new PdfRubberStampAnnotation(rectf);
                // The template is sized in bitmap pixels while the annotation rectangle is in
                // points. PDF maps the appearance box onto the annotation rectangle, so the image
                // is scaled down to fit it.
                PdfTemplate template = new PdfTemplate(screenshot.Width, screenshot.Height);
                template.Graphics.DrawImage(bitmap, 0, 0, screenshot.Width, screenshot.Height);
                rubberStampAnnotation.Appearance.Normal = template;
                rubberStampAnnotation.AnnotationFlags = PdfAnnotationFlags.Print;
                rubberStampAnnotation.Name = "Screenshot";
                if (firstPage.Rotation == PdfPageRotateAngle.RotateAngle90)
                {
                    rubberStampAnnotation.Rotate = PdfAnnotationRotateAngle.RotateAngle90;
                }
                firstPage.Annotations.Add(rubberStampAnnotation);
            }
        }

        private void SelectArea_Click(object sender, RoutedEventArgs e)
        {
            PdfLoadedPage firstPage = PDFViewer.LoadedDocument.Pages[0] as PdfLoadedPage;
            // These values are in PDF points on the first page.
            System.Drawing.RectangleF region = new System.Drawing.RectangleF(100, 100, 200, 100); // 200x100 region
            PdfSquareAnnotation square = new PdfSquareAnnotation(region);
            // Removing the handler before adding it again keeps repeated clicks from attaching it
            // more than once.
            PDFViewer.ShapeAnnotationChanged -= PDFViewer_ShapeAnnotationChanged;
            PDFViewer.ShapeAnnotationChanged += PDFViewer_ShapeAnnotationChanged;
            LineBorder border = new LineBorder();
            square.Color = System.Drawing.Color.Red;
            square.Border.BorderWidth = 2;
            square.Name = "SelectionArea";
            Square = square;
            firstPage.Annotations.Add(square);
        }

        private void CaptureNewArea()
        {
            if (MyCanvas.Children.Count > 0)
            {
                SelectionArea Borderline = (SelectionArea)MyCanvas.Children[0];

                // Get the control's position relative to its parent
                Point controlPosition = new Point();
                controlPosition.X = Canvas.GetLeft(Borderline); // X-coordinate
                controlPosition.Y = Canvas.GetTop(Borderline);  // Y-coordinate

                // Convert the control's position to screen coordinates
                controlPosition = Borderline.PointToScreen(controlPosition);

                Point parentScreenPosition = Borderline.PointToScreen(controlPosition);

                // Calculate relative position within the container
                int relativeX = (int)Math.Round(parentScreenPosition.X - controlPosition.X);
                int relativeY = (int)Math.Round(parentScreenPosition.Y - controlPosition.Y);
                int width = (int)Math.Round(Borderline.MyGrid.Width);
                int height = (int)Math.Round(Borderline.MyGrid.Height);
                //Remove Selection Area Canvas
                MyCanvas.Visibility = Visibility.Hidden;
                MyCanvas.Children.Remove(Borderline);

                CaptureRegion(relativeX, relativeY, width, height);
            }
        }

        private void PDFViewer_ShapeAnnotationChanged(object sender, Syncfusion.Windows.PdfViewer.ShapeAnnotationChangedEventArgs e)
        {
            bounds = e.NewBounds;
            int boundX = (int)Math.Round(bounds.X);
            int boundY = (int)Math.Round(bounds.Y);
            int width = (int)Math.Round(bounds.Width);
            int height = (int)Math.Round(bounds.Height);
        }

        private void Button_CreateScreenshot_Click(object sender, RoutedEventArgs e)
        {
            // An empty Mode means no capture is in progress. Cancelling the dialog leaves it
            // empty. While a capture runs, the other create button stays disabled. A second click
            // finishes the capture only once an area has been drawn.
            if (Mode == "")
            {
                TextInputDialog getDescription = new TextInputDialog();
                if (getDescription.ShowDialog() == true)
                {
                    Mode = "Screenshot";
                    IsSelectionActive = true;
                    Button_CreateBlock.IsEnabled = false;
                    Description = getDescription.NameLayer;
                    MyCanvas.Visibility = Visibility.Visible;
                    Button_CreateScreenshot.Content = "Finish";
                }
            }
            else if (Mode == "Screenshot" && MyCanvas.Children.Count > 0)
            {
                //Store Rectangle Area its maths.

                SelectionArea Borderline = (SelectionArea)MyCanvas.Children[0];

                // Get the control's position relative to its parent
                double controlX = Canvas.GetLeft(Borderline);
                double controlY = Canvas.GetTop(Borderline);

                // After Clear the copy is the only child. CaptureNewArea always reads Children[0],
                // so it measures this copy.
                MyCanvas.Children.Clear();

                SelectionArea newBorderline = new SelectionArea(MyCanvas);
                newBorderline.MyGrid.Width = Borderline.MyGrid.Width;
                newBorderline.MyGrid.Height = Borderline.MyGrid.Height;
                // The copy keeps the same position and size as the drawn area, with its border
                // made invisible.
                newBorderline.Border.Opacity = 0;
                MyCanvas.Children.Add(newBorderline);
                Canvas.SetLeft(newBorderline, controlX);
                Canvas.SetTop(newBorderline, controlY);

                IsSelectionActive = false;
                Button_CreateBlock.IsEnabled = true;
                Button_CreateScreenshot.ClearValue(BackgroundProperty);
                Button_CreateScreenshot.Content = "Create";

                controlX = Canvas.GetLeft(newBorderline);
                controlY = Canvas.GetTop(newBorderline);
                MessageBox.Show("Snapshot Added");
                // CaptureNewArea must run before Mode is reset, because CaptureRegion uses Mode to
                // choose the target list.
                CaptureNewArea();
                Mode = "";
            }
        }



        private void Button_CreateBlock_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors the screenshot handler. The only difference is that the capture goes
            // into BlockList.
            if (Mode == "")
            {
                TextInputDialog getDescription = new TextInputDialog();
                if (getDescription.ShowDialog() == true)
                {
                    Mode = "Block";
                    IsSelectionActive = true;
                    Button_CreateScreenshot.IsEnabled = false;
                    Description = getDescription.NameLayer;
                    MyCanvas.Visibility = Visibility.Visible;
                    Button_CreateBlock.Content = "Finish";
                }
            }
            else if (Mode == "Block" && MyCanvas.Children.Count > 0)
            {
                //Store Rectangle Area its maths.

                SelectionArea Borderline = (SelectionArea)MyCanvas.Children[0];

                // Get the control's position relative to its parent
                double controlX = Canvas.GetLeft(Borderline);
                double controlY = Canvas.GetTop(Borderline);

                MyCanvas.Children.Clear();

                SelectionArea newBorderline = new SelectionArea(MyCanvas);
                newBorderline.MyGrid.Width = Borderline.MyGrid.Width;
                newBorderline.MyGrid.Height = Borderline.MyGrid.Height;
                newBorderline.Border.Opacity = 0;
                MyCanvas.Children.Add(newBorderline);
                Canvas.SetLeft(newBorderline, controlX);
                Canvas.SetTop(newBorderline, controlY);

                IsSelectionActive = false;
                Button_CreateScreenshot.IsEnabled = true;
                Button_CreateBlock.Content = "Create";

                controlX = Canvas.GetLeft(newBorderline);
                controlY = Canvas.GetTop(newBorderline);
                MessageBox.Show("Snapshot Added");
                CaptureNewArea();
                Mode = "";
            }
        }

        private void ScreenShotListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast also accepts null, so clearing the selection clears the field.
            SelectedScreenshotItem = (BlockDisplay)ScreenShotListbox.SelectedItem;
        }

        private void BlockListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedBlockItem = (BlockDisplay)BlockListbox.SelectedItem;
        }

        private void MyCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // First, check if the Canvas is visible and no child is yet added
            if (MyCanvas.Visibility == Visibility.Visible && MyCanvas.Children.Count == 0)
            {
                // Get the current click position
                Point clickPosition = e.GetPosition(MyCanvas);

                // Create a new SelectionArea at that position
                SelectionArea selectionArea = new SelectionArea(MyCanvas);

                // Set the MyParent (if needed by your custom control)
                selectionArea.MyParent = MyCanvas;

                // Set the Canvas.Left and Canvas.Top to ensure the area's top-left corner is at the click point
                Canvas.SetLeft(selectionArea, clickPosition.X);
                Canvas.SetTop(selectionArea, clickPosition.Y);

                // Add the SelectionArea as a child
                MyCanvas.Children.Add(selectionArea);
            }
        }

        private void Button_DeleteBlock_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedBlockItem != null)
            {
                blockViewModel.BlockList.Remove(SelectedBlockItem);
                // Force refresh of the ItemSource by resetting it
                BlockListbox.ItemsSource = null;
                BlockListbox.ItemsSource = blockViewModel.BlockList;
                SelectedBlockItem = null;
            }
        }

        private void Button_DeleteScreenshot_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedScreenshotItem != null)
            {
                blockViewModel.ScreenshotList.Remove(SelectedScreenshotItem);
                // Force refresh of the ItemSource by resetting it
                ScreenShotListbox.ItemsSource = null;
                ScreenShotListbox.ItemsSource = blockViewModel.ScreenshotList;
                SelectedScreenshotItem = null;
            }
        }
    }
}
